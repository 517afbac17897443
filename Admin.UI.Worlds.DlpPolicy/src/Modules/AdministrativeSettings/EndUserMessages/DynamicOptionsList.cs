/*
 * Shows a numbered list of text options below an "Add option" link and lets the list grow and
 * shrink at run time inside a GridBagLayout. Init, AddOption and the link all go through
 * _AddOption, and each editor's remove link goes through _RemoveOption. Both methods keep
 * _optionsList in display order, assign grid rows (the link in row 0, options in rows 1 to n, the
 * placeholder panel in row n + 1), renumber labels and resize the control. MaximumOptions caps the
 * count, and the editors' remove links are switched on or off as the count passes two.
 * _emptyOptionsList tracks editors whose text was last reported empty so that OptionTextEmpty and
 * OptionTextFilled can be raised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public partial class DynamicOptionsList : UserControl, IProvideLayoutInformation
    {
        /// <summary>
        /// Parameterless handler type used by all six events, so subscribers learn that something
        /// changed but not which option.
        /// </summary>
        public delegate void SimpleEventHandler();
        
        private String _optionLabelTextFormat;
        private String _inputInitialText;
        private String _lnkRemoveText;
        /// <summary>
        /// Editors in display order: list index i sits in grid row i + 1 and is labelled with
        /// number i + 1.
        /// </summary>
        private List<OptionEditor> _optionsList;
        /// <summary>
        /// Last id passed to an OptionEditor constructor. It only grows, so ids are not reused
        /// after removals: add three options, remove one, and the next editor still gets id 3.
        /// </summary>
        private int _lastIndex;
        private int _maximumOptionsNumber;
        /// <summary>
        /// Editors whose most recent text change reported an empty string; OptionTextFilled fires
        /// when this list drains to zero.
        /// </summary>
        private List<OptionEditor> _emptyOptionsList;
        
        /// <summary>
        /// fires before item removal.
        /// </summary>
        public event SimpleEventHandler BeforeItemRemoval;
        /// <summary>
        /// fires after item removal.
        /// </summary>
        public event SimpleEventHandler AfterItemRemoval;
        /// <summary>
        /// fires before item addition
        /// </summary>
        public event SimpleEventHandler BeforeItemAddition;
        /// <summary>
        /// fires after item addition.
        /// </summary>
        public event SimpleEventHandler AfterItemAddition;
        /// <summary>
        /// fires when one of the options text is empty
        /// </summary>
        public event SimpleEventHandler OptionTextEmpty;
        /// <summary>
        /// fires when there are no more empty options text.
        /// </summary>
        public event SimpleEventHandler OptionTextFilled;
        
        #region Constructor & Init
        
        public DynamicOptionsList()
        {
            // Runs first so gridBagLayout, lnkAddOption and the placeholder exist before any
            // option is added.
            InitializeComponent();
            // Starts below zero so the first editor created gets id 0.
            _lastIndex = -1;
            _maximumOptionsNumber = 20;
            _optionLabelTextFormat = "Option {0}:";
            _lnkRemoveText = "Remove";
            _inputInitialText = "Enter Text";
            _optionsList = new List<OptionEditor>();
            _emptyOptionsList = new List<OptionEditor>();
        }
        
        /// <summary>
        /// Inits the dynamic options list with intial options count.
        /// </summary>
        /// <param name="initialOptionsCount">number of options to add at start.</param>
        public void Init(int initialOptionsCount)
        {
            // Each pass adds an option showing InputInitialText; passes beyond MaximumOptions add
            // nothing.
            for (int i = 0; i < initialOptionsCount; i++)
            {
                _AddOption(null);
            }
        }
        
        /// <summary>
        /// Initializes the dynamic options list with a string array that
        /// represents the options themselves.
        /// </summary>
        /// <param name="options">options to initialize.</param>
        public void Init(String[] options)
        {
            // Null or empty entries become InputInitialText.
            for (int i = 0; i < options.Length; i++)
            {
                _AddOption(options[i]);
            }
        }
        
        #endregion Constructor & Init
        
        #region Public Methods
        
        /// <summary>
        /// Adds an option with the given string.
        /// </summary>
        /// <param name="inputText">option option text.</param>
        public void AddOption(String inputText)
        {
            // Takes the same path as the link, so the maximum, the events and the layout rules all
            // apply.
            _AddOption(inputText);
        }

        #endregion Public Methods
        
        #region Properties
        
        /// <summary>
        /// Returns a string array with text of all the options.
        /// </summary>
        public String[] Options
        {
            get 
            {
                List<String> optionsText = new List<String>(_optionsList.Count);
                // Read in list order, so entry i belongs to the editor labelled with number i + 1.
                foreach (OptionEditor editor in _optionsList)
                {
                    optionsText.Add(editor.InputText);
                }
                return optionsText.ToArray(); 
            }
        }
        
        /// <summary>
        /// Gets or sets the option label text format.
        /// </summary>
        public String OptionLabelTextFormat
        {
            // Read when an option is added and when options are renumbered after a removal, so a
            // new format shows only on editors touched by those steps.
            get { return _optionLabelTextFormat; }
            set { _optionLabelTextFormat = value; }
        }

        /// <summary>
        /// Gets or sets the remove string.
        /// </summary>
        public String LnkRemoveText
        {
            // Only editors added after a change get the new text; existing remove links keep
            // theirs.
            get { return _lnkRemoveText; }
            set { _lnkRemoveText = value; }
        }

        /// <summary>
        /// Gets or sets the input initial text.
        /// </summary>
        public String InputInitialText
        {
            // Used for options added later with null or empty text; existing editors are not
            // updated.
            get { return _inputInitialText; }
            set { _inputInitialText = value; }
        }
        
        public String AddOptionText
        {
            get { return lnkAddOption.Text; }
            set { lnkAddOption.Text = value; }
        }

        /// <summary>
        /// Compared with the count only inside add and remove, so setting it does not enable or
        /// disable the add link right away.
        /// </summary>
        public int MaximumOptions
        {
            get { return _maximumOptionsNumber; }
            set { _maximumOptionsNumber = value; }
        }

        public String this[int i]
        {
            get
            {
                // An index at or past the count gives null instead of throwing; a negative index
                // still reaches the list indexer, which throws.
                if (_optionsList.Count <= i)
                {
                    return null;
                }

                return _optionsList[i].InputText;
            }
        }

        #endregion Properties
        
        #region Implementation of IProvideLayoutInformation

        Size IProvideLayoutInformation.MinimumSize
        {
            // Both sizes come from the grid bag, so they follow the rows added and removed below.
            get { return gridBagLayout.MinimumLayoutSize(); }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return gridBagLayout.PreferredLayoutSize(); }
        }

        #endregion Implementaion of IProvideLayoutInformation
        
        #region Private Methods
        
        /// <summary>
        /// Adds an option with given input text.
        /// </summary>
        /// <param name="inputText">option text.</param>
        private void _AddOption(String inputText)
        {
            // Raised before the maximum check, so when the list is full this event fires with no
            // matching AfterItemAddition.
            if (BeforeItemAddition != null)
            {
                BeforeItemAddition();
            }

            SuspendLayout();
            // Layout was suspended above, so it is resumed before the early return.
            if (_optionsList.Count == _maximumOptionsNumber)
            {
                ResumeLayout();
                return;
            }
            // Two editors before this add means three after it, so the existing editors get their
            // remove links enabled.
            if (_optionsList.Count == 2)
            {
                // There are 2 options now so there needs 
                // to be an update in the lnkRemove's of all
                // the options since now its possible to remove options.
                foreach (OptionEditor editor in _optionsList)
                {
                    editor.RemoveEnabled = true;
                }
            }
            // Ids come from _lastIndex while labels come from the position, so the two differ once
            // options have been removed.
            _lastIndex++;
            OptionEditor newOption = new OptionEditor(_lastIndex);
            if ((inputText == null) || (inputText.Equals(String.Empty)))
            {
                newOption.InputText = _inputInitialText;
            }
            else
            {
                newOption.InputText = inputText;
            }
            // The new editor's number is its one-based position: with two options already present,
            // "Option {0}:" gives "Option 3:".
            newOption.OptionLabelText = String.Format(_optionLabelTextFormat, (_optionsList.Count + 1));
            newOption.RemoveLinkText = _lnkRemoveText;
            // These handlers send remove clicks to _RemoveOption and text changes to
            // editor_TextChanged.
            newOption.RemoveClicked += _editor_RemoveClicked;
            newOption.InputTextChanged += editor_TextChanged;
            _optionsList.Add(newOption);
            // With n editors after the add, editors fill rows 1 to n and the placeholder moves to
            // row n + 1, just below the new editor in row n.
            _SetBottomPlaceHolderPosition(_optionsList.Count + 1);
            GridBagConstraints constraints = _CreateConstraintsForNewOption(_optionsList.Count);
            Controls.Add(newOption);
            gridBagLayout.SetConstraints(newOption, constraints);
            // Height is recomputed from the grid bag so the control grows with each new row.
            Height = ControlUtils.CalcaulateControlHeightWithGridBag(this, gridBagLayout);
            // Reaching the cap disables the link; _RemoveOption re-enables it when the count falls
            // back to one below the cap.
            if (_optionsList.Count == _maximumOptionsNumber)
            {
                lnkAddOption.Enabled = false;
            }
            ResumeLayout();
            if (AfterItemAddition != null)
            {
                AfterItemAddition();
            }
        }
        
        private void editor_TextChanged(OptionEditor sender, String text)
        {
            // Each empty report raises OptionTextEmpty and records the editor.
            if (text.Equals(String.Empty))
            {
                if (OptionTextEmpty != null)
                {
                    OptionTextEmpty();
                }
                _emptyOptionsList.Add(sender);
                return;
            }
            // Only a tracked editor becoming non-empty can fire OptionTextFilled, and only when it
            // was the last tracked editor.
            if ((_emptyOptionsList.Count > 0) && (_emptyOptionsList.Contains(sender)))
            {
                _emptyOptionsList.Remove(sender);
                if ((_emptyOptionsList.Count == 0) && (OptionTextFilled != null))
                {
                    OptionTextFilled();
                }
            }
        }
        
        /// <summary>
        /// Create the grid bag constraints for a new option
        /// </summary>
        /// <param name="yPosition">y position</param>
        /// <returns></returns>
        private GridBagConstraints _CreateConstraintsForNewOption(int yPosition)
        {
            // Column 0 and a single cell. Horizontal fill with WeightX 1 stretches each editor
            // across the width, while WeightY 0 leaves extra height to the placeholder, which the
            // designer gives a weight of 1.
            return new GridBagConstraints()
                                         {
                                             Anchor = AnchorTypes.Top,
                                             CellSpanX = 1,
                                             CellSpanY = 1,
                                             Fill = FillType.Horizontal,
                                             GridPosX = 0,
                                             GridPosY = yPosition,
                                             Insets = new Insets(10, 0, 10, 5),
                                             IpadX = 0,
                                             IpadY = 0,
                                             WeightX = 1,
                                             WeightY = 0,
                                             IsEmpty = false
                                         };
        }
        
        #endregion Private Methods
        
        #region Event Handlers
        
        private void lnkAddOption_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _AddOption(null);
        }
        
        private void _editor_RemoveClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The sender is the editor whose remove link was clicked; _AddOption subscribed this
            // handler to that editor.
            _RemoveOption((OptionEditor)sender);
        }
        
        #endregion Event Handlers

        #region Private Methods
        
        /// <summary>
        /// Removes an option.
        /// </summary>
        /// <param name="editor">editor inside option.</param>
        private void _RemoveOption(OptionEditor editor)
        {
            // Handlers run before any change, while the editor is still in the list.
            if (BeforeItemRemoval != null)
            {
                BeforeItemRemoval();
            }

            SuspendLayout();
            // The editor leaves both the layout and Controls before its list position is looked
            // up.
            gridBagLayout.RemoveLayoutComponent(editor);
            Controls.Remove(editor);
            int position = _optionsList.IndexOf(editor);
            _optionsList.Remove(editor);
            // RemoveAll drops every entry for this editor. If that empties the tracking list, all
            // remaining options have text, so OptionTextFilled fires.
            if ((_emptyOptionsList.RemoveAll(e => e == editor) > 0) && (_emptyOptionsList.Count == 0) && (OptionTextFilled != null))
            {
                OptionTextFilled();
            }
            // Editors after the removed one move up a row and are renumbered: removing the second
            // of four relabels the last two as 2 and 3 and moves them from rows 3 and 4 to rows 2
            // and 3.
            for (int i = position; i < _optionsList.Count; i++)
            {
                OptionEditor currEditor = _optionsList[i];
                currEditor.OptionLabelText = String.Format(_optionLabelTextFormat, (i+1));
                GridBagConstraints constraints = gridBagLayout.GetConstraints(currEditor);
                constraints.GridPosY--;
                gridBagLayout.SetConstraints(currEditor, constraints);
            }
            // With n editors left, the placeholder goes to row n + 1, directly after the last
            // editor.
            _SetBottomPlaceHolderPosition(_optionsList.Count +1); 
            Size = gridBagLayout.PreferredLayoutSize();
            // Dropping one below the cap restores the add link that _AddOption disabled.
            if (_optionsList.Count == (_maximumOptionsNumber - 1))
            {
                lnkAddOption.Enabled = true;
            }
            // Dropping back to two editors switches the remove links off, matching the switch-on
            // in _AddOption.
            if (_optionsList.Count == 2)
            {
                // No need in the remove link anymore.
                foreach (OptionEditor currEditor in _optionsList)
                {
                    currEditor.RemoveEnabled = false;
                }
            }
            // Runs after Size was set from PreferredLayoutSize, so the final height comes from
            // ControlUtils while the width stays as set there.
            Height = ControlUtils.CalcaulateControlHeightWithGridBag(this, gridBagLayout);
            ResumeLayout();
            if (AfterItemRemoval != null)
            {
                AfterItemRemoval();
            }
        }
        
        #endregion Private Methods
        
        #region Position modifications
        
        /// <summary>
        /// Reads the placeholder's constraints, changes only the row and writes them back, keeping
        /// the other constraint values set in the designer.
        /// </summary>
        private void _SetBottomPlaceHolderPosition(int yPos)
        {
            GridBagConstraints constraints = gridBagLayout.GetConstraints(pnlBottomPlaceHolder);
            constraints.GridPosY = yPos;
            gridBagLayout.SetConstraints(pnlBottomPlaceHolder, constraints);
        }

        #endregion Position modifications
    }
}
