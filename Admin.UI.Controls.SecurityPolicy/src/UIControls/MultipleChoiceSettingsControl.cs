/*
 * A Windows Forms user control that shows a bold title, an instruction label, a multi-column
 * option combo box with a description label beside it, a note and a help link, all placed by a
 * GridBagLayout. Init builds three combo columns (a zero-width integer Value, the visible Option
 * text and a zero-width Description) and adds one row per item. Selecting a row copies its
 * Description into the label, raises ValueChanged and resizes the control. The Indent, ShowLink,
 * font and resize paths all end in UpdateLayout_, which sets the control to the layout's minimum
 * size.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.UIControls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;

    using Xceed.Editors;
    using Syncfusion.Windows.Forms.Tools;

    using Caltavex.UI.Common.Controls.Basic;
    using Caltavex.Utils.Resources;

    /// <summary>
    /// Multiple Choice Setting control
    /// </summary>
    public class MultipleChoiceSettingsControl : System.Windows.Forms.UserControl, IProvideLayoutInformation
    {
        /// <summary>
        /// Member data for event ValueChanged
        /// </summary>
        private EventHandler ValueChanged_;

        /// <summary>
        /// member data of the indentation of the element
        /// </summary>
        private int indentation_ = DefaultIndentation_;

        /// <summary>
        /// the default indentation
        /// </summary>
        private static readonly int DefaultIndentation_ = 12;

        /// <summary>
        /// Holds the list passed to Init, not a copy, and starts empty, so
        /// GetLocalizedGlobalDescription returns an empty string until Init runs.
        /// </summary>
        private List<MultipleChoiceItem> options_;

        public MultipleChoiceSettingsControl()
        {
            // Must run first, because the Indent setter below reads the layout constraints and
            // calls UpdateLayout_ on the controls created here.
            InitializeComponent();

            // set title font
            this.title_.Font = new Font(this.Font, System.Drawing.FontStyle.Bold);

            // set lable font
            this.cbOptions_.Font = LocalizationUtils.NormalFont;

            // By default, indent the element
            this.Indent = true;

            this.options_ = new List<MultipleChoiceItem>();
        }

        #region public functions

        /// <summary>
        /// Handlers are raised from the combo's selection handler with the combo box as sender.
        /// </summary>
        public event System.EventHandler ValueChanged
        {
            add { this.ValueChanged_ += value; }
            remove { this.ValueChanged_ -= value; }
        }

        /// <summary>
        /// Fill ComboBox with option.
        /// </summary>
        /// <param name="options"> List of Value, Option Name and Description </param>
        public void Init(List<MultipleChoiceItem> options)
        {
            this.options_ = options;
            // Column names come from the Columns enum names; the Value property and the selection
            // handler use the same names as keys. Value and Description are 0 px wide, so only
            // Option shows in the drop-down.
            this.cbOptions_.Columns.Add(new ColumnInfo(Columns.Value.ToString(), typeof(int), 0));
            this.cbOptions_.Columns.Add(new ColumnInfo(Columns.Option.ToString(), typeof(string), this.cbOptions_.Width));
            this.cbOptions_.Columns.Add(new ColumnInfo(Columns.Description.ToString(), typeof(string), 0));
            // Builds the display format from the enum name, so the text box shows the Option
            // column of the selected row.
            this.cbOptions_.DisplayFormat = string.Format("%{0}%", Columns.Option.ToString());

            foreach (MultipleChoiceItem item in options)
            {
                // The element order here must match the column order added above, so the Columns
                // enum, the columns and this array stay in the same order.
                this.cbOptions_.Items.Add(new object[] { item.Value, item.Option, item.Description });
            }
            // Selects the first row, so Value reports the first item's number right after Init.
            this.cbOptions_.SelectedIndex = 0;
        }

        /// <summary>
        /// Linear search over the stored list that returns the Description of the first item whose
        /// Value matches. With items {1,"Low","L"} and {2,"High","H"}, val 2 gives "H" and val 5
        /// gives an empty string.
        /// </summary>
        public string GetLocalizedGlobalDescription(int val)
        {
            foreach (MultipleChoiceItem item in this.options_)
            {
                if (item.Value == val)
                {
                    return item.Description;
                }
            }
            return string.Empty;
        }

        #endregion public functions

        #region IProvideLayoutInformation Members

        /// <summary>
        /// Adds the layout's top, bottom and horizontal near and far margins to the size the
        /// grid-bag layout needs. UpdateLayout_ uses this value as the control's size.
        /// </summary>
        Size IProvideLayoutInformation.MinimumSize
        {
            get
            {
                int height = gblMain_.TopMargin + gblMain_.BottomMargin + gblMain_.MinimumLayoutSize().Height;
                int width = gblMain_.HorzNearMargin + gblMain_.HorzFarMargin + gblMain_.MinimumLayoutSize().Width;
                return new Size(width, height);
            }
        }

        /// <summary>
        /// Same sum as MinimumSize, but built from the layout's preferred size.
        /// </summary>
        Size IProvideLayoutInformation.PreferredSize
        {
            get
            {
                int height = gblMain_.TopMargin + gblMain_.BottomMargin + gblMain_.PreferredLayoutSize().Height;
                int width = gblMain_.HorzNearMargin + gblMain_.HorzFarMargin + gblMain_.PreferredLayoutSize().Width;
                return new Size(width, height);
            }
        }

        #endregion IProvideLayoutInformation Members

        #region Properties

        private enum Columns
        {
            Value,
            Option,
            Description
        }
        /// <summary>
        /// Value type, so the list and the foreach in Init work on copies of each item.
        /// </summary>
        public struct MultipleChoiceItem {
			public int Value;
			public string Option;
			public string Description;
		}


        /// <summary>
        /// Get selected option value.
        /// </summary>
        public int Value
        {
            get
            {
                // With no selection the getter returns 0, which a caller can't tell apart from an
                // item whose Value is 0.
                if (this.cbOptions_.SelectedItem == null) return 0;
                return System.Convert.ToInt32(this.cbOptions_.SelectedItem[Columns.Value.ToString()]);
            }
            set
            {
                // Before Init there are no rows, so the assignment is ignored; a value that
                // matches no row also leaves the current selection unchanged.
                if (this.cbOptions_ == null ) return;
                if (this.cbOptions_.Items.Count == 0) return;

                // The setter selects the first row whose Value column equals the assigned value,
                // so reading Value back returns the same number.
                for (int i = 0; i < this.cbOptions_.Items.Count; i++)
                {
                    if (System.Convert.ToInt32(this.cbOptions_.Items[i][Columns.Value.ToString()]) == value)
                    {
                        this.cbOptions_.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// IE: if true, the controll and its parts are indented.
        /// </summary>
        public bool Indent
        {
            get
            {
                // True only while the indentation equals the 12 px default; the setter stores
                // either 12 or 0.
                return this.indentation_ == DefaultIndentation_;
            }

            set
            {
                // Only lblChoice_, lblNote_ and helpLink_ get the new left inset; the title, combo
                // box and description label keep their designer insets.
                this.indentation_ = value ? DefaultIndentation_ : 0;
                SetIndentation_(lblChoice_);
                SetIndentation_(lblNote_);
                SetIndentation_(this.helpLink_);

                UpdateLayout_();
            }
        }

        /// <summary>
        /// Set the main instruction about what the control is about.
        /// </summary>
        public string Explanation
        {
            set
            {
                this.lblChoice_.Text = value;
            }
        }

        /// <summary>
        /// Set description about the control
        /// </summary>
        public string Note
        {
            set
            {
                this.lblNote_.Text = value;
            }
        }

        /// <summary>
        /// Set help string about the link
        /// </summary>
        public string HelpLinkText
        {
            set
            {
                this.helpLink_.Text = value;
            }
        }

        /// <summary>
        /// Set the link topic to link to.
        /// </summary>
        public string HelpLinkTopic
        {
            set
            {
                this.helpLink_.HelpTopic = value;
            }
        }

        [Description("Gets or sets a value that tells if the link label is visible")]
        [Category("Appearance"), Browsable(true)]
        public bool ShowLink
        {
            set
            {
                // Changing the link's visibility is followed by a resize to the layout's new
                // minimum.
                helpLink_.Visible = value;
                UpdateLayout_();
            }
            get
            {
                return helpLink_.Visible;
            }
        }

        /// <summary>
        /// Set the title visibility.
        /// </summary>
        public bool ShowTitle
        {
            set
            {
                title_.Visible = value;
            }
            get
            {
                return this.title_.Visible;
            }
        }

        #endregion Properties

        #region Private functions

        /// <summary>
        /// Runs the layout first so the grid-bag positions the children, then shrinks or grows the
        /// control to the layout's minimum size.
        /// </summary>
        private void UpdateLayout_()
        {
            PerformLayout();
            // MinimumSize is implemented explicitly, so it is only reachable through an
            // interface-typed reference; this.MinimumSize would give Control.MinimumSize.
            IProvideLayoutInformation x = this;
            // Assigning Size raises OnResize, which calls back into this method; Windows Forms
            // raises Resize only when the size actually changes, so the second pass finds the same
            // size and the recursion stops.
            this.Size = x.MinimumSize; 
        }

        #endregion Private functions

        #region GUI event handlers

        private void cbOptions__SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Copies the hidden Description column of the newly selected row into the label next
            // to the combo; the resize below then fits the control to the new text width.
            this.lblDescription_.Text = System.Convert.ToString(this.cbOptions_.SelectedItem[Columns.Description.ToString()]);

            if (this.ValueChanged_ != null) this.ValueChanged_(sender, e);
            this.UpdateLayout_();
        }

        /// <summary>
        /// The font of the control was changed
        /// </summary>
        /// <param name="e">Not used</param>
        protected override void OnFontChanged(System.EventArgs e)
        {
            // Continue to parent event handler
            base.OnFontChanged(e);

            // The bold title font is built from the control's font and does not follow a font
            // change on its own, so it is rebuilt here from the new font.
            title_.Font = new Font(this.Font, System.Drawing.FontStyle.Bold);

            // Update resources
            this.UpdateLayout_();
        }

        /// <summary>
        /// the width of the MultipleChoiceSettingsControl was changed, so we have to update its position...
        /// </summary>
        /// <param name="e">not used...</param>
        protected override void OnResize(System.EventArgs e)
        {
            // resume normal behavoiur
            base.OnResize(e);

            // Any outside resize is overridden by the layout's minimum size.
            this.UpdateLayout_();
        }

        #endregion GUI event handlers

        #region private helper functions

        /// <summary>
        /// helper function: at is better to encapsulate the "change indentation" into a cool function...
        /// </summary>
        /// <param name="control"> the control to indent... </param>
        private void SetIndentation_(Control control)
        {
            // Reads the control's current constraints, changes only the left inset and writes them
            // back through SetConstraints, so the top inset and the cell position stay as set in
            // the designer code.
            GridBagConstraints label_cons = this.gblMain_.GetConstraints(control);

            Syncfusion.Windows.Forms.Tools.Insets insets_help = label_cons.Insets;
            insets_help.Left = this.indentation_;
            label_cons.Insets = insets_help;

            this.gblMain_.SetConstraints(control, label_cons);
        }

        #endregion private helper functions

        /// <summary>
        /// Release the unmanaged resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Grid: row 0 is the title across 4 columns; row 1 is lblChoice_, cbOptions_,
        /// lblDescription_ and panel1; rows 2 and 3 are the note and the help link, each spanning 4
        /// columns.
        /// </summary>
        private GridBagLayout gblMain_;

        /// <summary>
        /// Title of the component
        /// </summary>
        private Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel title_;

        /// <summary>
        /// Main instruction label
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblChoice_;

        /// <summary>
        /// link to page to goto
        /// </summary>
        private Caltavex.UI.Common.Controls.Basic.HelpLink helpLink_;

        /// <summary>
        /// combo box of the options to choose from
        /// </summary>
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox cbOptions_;
        /// <summary>
        /// A horizontal filler in row 1, column 3; its weight of 1 takes up the extra width, so the
        /// other row 1 controls stay at the left.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblNote_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDescription_;

        /// <summary>
        /// Designer code; the GridBagConstraints arguments are column, row, column span, row span,
        /// x and y weight, anchor, fill, insets (left, top, right, bottom) and padding.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblDescription_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblNote_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.helpLink_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            this.lblChoice_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.title_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this.cbOptions_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_.DropDownControl)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            this.gblMain_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(348, 44);
            this.gblMain_.SetMinimumSize(this.panel1, new System.Drawing.Size(10, 10));
            this.panel1.Name = "panel1";
            this.gblMain_.SetPreferredSize(this.panel1, new System.Drawing.Size(100, 10));
            this.panel1.Size = new System.Drawing.Size(152, 10);
            this.panel1.TabIndex = 5;
            // 
            // lblDescription_
            // 
            this.lblDescription_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 7, 0, 0), 0, 0, false));
            this.lblDescription_.Location = new System.Drawing.Point(290, 46);
            this.lblDescription_.Name = "lblDescription_";
            this.lblDescription_.Size = new System.Drawing.Size(58, 13);
            this.lblDescription_.TabIndex = 7;
            this.lblDescription_.Text = "description";
            // 
            // lblNote_
            // 
            this.lblNote_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblNote_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(12, 0, 0, 0), 0, 0, false));
            this.lblNote_.Location = new System.Drawing.Point(12, 63);
            this.lblNote_.Name = "lblNote_";
            this.lblNote_.Size = new System.Drawing.Size(28, 13);
            this.lblNote_.TabIndex = 6;
            this.lblNote_.Text = "note";
            // 
            // helpLink_
            // 
            this.helpLink_.AutoSize = true;
            this.gblMain_.SetConstraints(this.helpLink_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(12, 5, 0, 0), 0, 0, false));
            this.helpLink_.HelpTopic = "HelpTopics_General_Base";
            this.helpLink_.Location = new System.Drawing.Point(12, 81);
            this.helpLink_.Name = "helpLink_";
            this.helpLink_.Size = new System.Drawing.Size(52, 13);
            this.helpLink_.TabIndex = 3;
            this.helpLink_.TabStop = true;
            this.helpLink_.Text = "Help Link";
            // 
            // lblChoice_
            // 
            this.lblChoice_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblChoice_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(12, 7, 0, 0), 0, 0, false));
            this.lblChoice_.Location = new System.Drawing.Point(12, 46);
            this.lblChoice_.Name = "lblChoice_";
            this.lblChoice_.Size = new System.Drawing.Size(42, 13);
            this.lblChoice_.TabIndex = 1;
            this.lblChoice_.Text = "choose";
            // 
            // title_
            // 
            this.title_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.title_.Caption = "Title!";
            this.gblMain_.SetConstraints(this.title_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.title_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.title_.ForeColor = System.Drawing.Color.White;
            this.title_.IsMostLeftLabel = false;
            this.title_.Location = new System.Drawing.Point(0, 16);
            this.title_.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this.title_.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this.gblMain_.SetMinimumSize(this.title_, new System.Drawing.Size(50, 20));
            this.title_.Name = "title_";
            this.title_.NorthLineVisible = true;
            this.gblMain_.SetPreferredSize(this.title_, new System.Drawing.Size(50, 20));
            this.title_.Size = new System.Drawing.Size(500, 20);
            this.title_.SouthLineVisible = true;
            this.title_.TabIndex = 0;
            this.title_.Tag = "";
            this.title_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbOptions_
            // 
            this.cbOptions_.AutoSize = true;
            this.cbOptions_.AutosizeColumn = 1;
            this.gblMain_.SetConstraints(this.cbOptions_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 7, 0, 0), 0, 0, false));
            this.cbOptions_.Controls.Add(this.cbOptions_.TextBoxArea);
            this.cbOptions_.DisplayFormat = "%Option%";
            this.cbOptions_.DropDownControl.TabIndex = 0;
            this.cbOptions_.DropDownResizable = false;
            this.cbOptions_.Location = new System.Drawing.Point(64, 43);
            this.gblMain_.SetMinimumSize(this.cbOptions_, new System.Drawing.Size(216, 20));
            this.cbOptions_.Name = "layoutComboBox1";
            this.gblMain_.SetPreferredSize(this.cbOptions_, new System.Drawing.Size(216, 20));
            this.cbOptions_.TabIndex = 0;
            this.cbOptions_.SelectedIndexChanged += new System.EventHandler(this.cbOptions__SelectedIndexChanged);
            // 
            // MultipleChoiceSettingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblDescription_);
            this.Controls.Add(this.lblNote_);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.helpLink_);
            this.Controls.Add(this.lblChoice_);
            this.Controls.Add(this.title_);
            this.Controls.Add(this.cbOptions_);
            this.Name = "MultipleChoiceSettingsControl";
            this.Size = new System.Drawing.Size(500, 111);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbOptions_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Component Designer generated code
    }
}
