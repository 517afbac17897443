using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Xceed.Grid;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    public partial class FreeTextEditor : UserControl
    {
        /// <summary>
        /// Index of the grid's single keyword column.
        /// </summary>
        private const int KeywordColumIndex = 0;

        #region Members

        #region Resource strings

        #region Class Strings

        private abstract class Strings
        {
            public const string AddText = "FreeTextEditor_btnAddText";
            public const string DeleteText = "FreeTextEditor_btnDeleteText";
            public const string EditText = "FreeTextEditor_btnEditText";

        }

        #endregion

        #endregion

        #region Policy Properties
        private IPolicyManager _PolicyMgr;
        private ResourceManager _ResourceManager;
        private PolicyDefinition _PolicyDef;

        /// <summary>
        /// Get/set the policy definition
        /// </summary>
        public PolicyDefinition PolicyDefinition
        {
            get { return _PolicyDef; }
            set { _PolicyDef = value; }
        }
                
        #endregion

        #region Misc
        /// <summary>
        /// Set by Add while it fills a new row, so the cell ValueChanged handler ignores that row
        /// until its Tag holds a DefItem.
        /// </summary>
        private bool _IsNewItemAdded = false;
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FreeTextEditor()
        {
            InitializeComponent();
        }

        #endregion
                       
        #region Methods
        private void _Localize()
        {
            //Buttons
            _buttonAdd.Text = LocalizationUtils.GetString(_ResourceManager, Strings.AddText);
            _buttonDelete.Text = LocalizationUtils.GetString(_ResourceManager, Strings.DeleteText);
            _buttonEdit.Text = LocalizationUtils.GetString(_ResourceManager, Strings.EditText);

            
        }

        /// <summary>
        /// Initializes this FileEditor User control from the policy definition
        /// </summary>
        /// <param name="pm">the policy manager</param>
        /// <param name="resourceManager">resource manager</param>
        /// <param name="gridHeader">the title shows in grid header</param>
        public void InitControl(IPolicyManager pm, ResourceManager resourceManager, string gridHeader)
        {
            _PolicyMgr = pm;
            _ResourceManager = resourceManager;

            // gridHeader is a resource key, not display text.
            _grid.Columns[KeywordColumIndex].Title = LocalizationUtils.GetString(_ResourceManager, gridHeader);

            // Runs after _ResourceManager is assigned, which the lookups need.
            _Localize();
            Caltavex.UI.Common.Utils.ControlUtils.SetGridStyle(_grid);
            _grid.AllowCellNavigation = true;

            //set the grid's CellEditorDisplayConditions to none in order to avoid display the editor when
            // the cell value is updated programaticlly from the code
            _grid.CellEditorDisplayConditions = CellEditorDisplayConditions.None;            
            LayoutXPButton.SetButtonsWidthToMax(new[] { _buttonDelete, _buttonEdit });

           
            
            // PolicyDefinition must be set before this call. A definition without an Id loads
            // nothing and the grid starts empty.
            if (_PolicyDef.Id != null)
            {
                //get all the defItems
                bool allDefItemsReceived;
                uint depletedIdx;
                // Only the first chunk is fetched here.
                IList<DefItem> defItems = _PolicyMgr.GetAllDefItemsFirstChunk(_PolicyDef, 10000, null,
                                                                              out allDefItemsReceived, out depletedIdx);

                //now insert all the values in the def items...
                for (int i = 0; i < defItems.Count; ++i)
                {
                    DataRow newRow = _grid.DataRows.AddNew();

                    newRow.BeginEdit();
                    newRow.Cells[0].Value = defItems[i].Value;
                    // Each data row keeps its DefItem in Tag; edit and delete reach the policy
                    // only through it, so every row must carry one.
                    newRow.Tag = defItems[i];                    
                    newRow.EndEdit();
                }
            }
        }
        #endregion
        
        #region Properties

        /// <summary>
        /// Get/set the panel's enabled mode
        /// </summary>
        public new bool Enabled
        {
            // Reports the Add button's state, which the setter keeps equal to Edit and Delete.
            get { return _buttonAdd.Enabled; }
            set
            {
                _buttonAdd.Enabled = value;
                _buttonEdit.Enabled = value;
                _buttonDelete.Enabled = value;
                
                _grid.ReadOnly = !value;

                _texboxFreeText.Enabled = value;
            }
        }

        /// <summary>
        /// get the number of rows
        /// </summary>
        public int WordCount
        {
            // Counts grid rows, including empty ones that CheckValidData has not yet removed.
            get { return _grid.DataRows.Count; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Checks data validation for edits on text area.
        /// </summary>
        /// <returns>Returns true if has empty text elements. 
        ///          False if no empty elements</returns>
        public bool CheckValidData()
        {
            // Every empty row is dropped along with its DefItem; true means at least one was
            // removed.
            bool invalidRows = false;
            for (int i = 0; i < _grid.DataRows.Count; ++i)
            {
                //look for empty rows only
                if (_grid.DataRows[i].Cells[0].Value.ToString().Equals(string.Empty))
                {

                    ((DefItem)_grid.DataRows[i].Tag).RemoveFromDefinition();                    
                    // Removing shifts the next row into index i, so the loop steps back to check
                    // that same index again.
                    _grid.DataRows.Remove(_grid.DataRows[i--]); //we must check the same index again
                    invalidRows = true;

                }
            }

            return invalidRows;
        }

        private void _buttonAdd_Click(object sender, EventArgs e)
        {
            //add ne row
            _IsNewItemAdded = true;
            DataRow rowToAdd = _grid.DataRows.AddNew();
            rowToAdd.BeginEdit();
            rowToAdd.Cells[KeywordColumIndex].Value = _texboxFreeText.TextBoxArea.Text;
            
            // The DefItem takes the same text as the cell, so row and policy agree from the start.
            DefItem defItem = _PolicyDef.GenerateDefItem(_texboxFreeText.TextBoxArea.Text, "", "");
            defItem.ComparisonMode = Caltavex.Common.Policy.Inspector.CompareModes.ExactMatch;

            rowToAdd.Tag = defItem;
            rowToAdd.EndEdit();
            
            //clear the textbox
            _texboxFreeText.TextBoxArea.Text = string.Empty;
            // Cleared after EndEdit, so later user edits of this row update its DefItem.
            _IsNewItemAdded = false;

            if (WordCountChanged != null)
            {
                WordCountChanged(this, EventArgs.Empty);
            }
        }

        private void _buttonEdit_Click(object sender, EventArgs e)
        {
            if ((DataRow)_grid.CurrentRow != null)
            {
                DataRow row = (DataRow)_grid.CurrentRow;

                //enter edit mode for the cell
                row.Cells[0].EnterEdit();                
            }
        }

        private void _buttonDelete_Click(object sender, EventArgs e)
        {
            if (_grid.CurrentRow != null)
            {
                DataRow row = (DataRow)_grid.CurrentRow;

                //update the def item to be deleted
                ((DefItem)row.Tag).RemoveFromDefinition();
                // The DefItem is removed before the row, because the row's Tag is the only link to
                // it.
                _grid.CurrentRow.Remove();


            }
            if (WordCountChanged != null)
            {
                WordCountChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler WordCountChanged;

        #region grid_Resize

        private void _grid_Resize(object sender, EventArgs e)
        {
            if (_grid.Columns.Count > 0)
            {
                // The grid has a single column, so it is stretched to the full grid width.
                _grid.Columns[0].Width = _grid.Width;
            }
        }

        #endregion

        #region celldataRowTemplate1column1_ValueChanged

        //adding the edit to the def item
        private void celldataRowTemplate1column1_ValueChanged(object sender, EventArgs e)
        {
            // Skips changes made by Add; the new row's value is set before its Tag is assigned.
            if (_grid.CurrentRow != null && _IsNewItemAdded == false)
            {
                DataRow row = (DataRow)_grid.CurrentRow;
                
                //if the text is empty remove the line
                if (row.Cells[0].Value.ToString() == string.Empty)
                {
                    //update the def item to be deleted
                    ((DefItem)row.Tag).RemoveFromDefinition();

                    // The DefItem goes first, as in Delete; an emptied cell counts as a deletion.
                    _grid.CurrentRow.Remove();

                    if (WordCountChanged != null)
                    {
                        WordCountChanged(this, EventArgs.Empty);
                    }
                }
                else
                {
                    DefItem item = (DefItem)row.Tag;
                    // A non-empty edit overwrites the DefItem value in place.
                    item.Value = row.Cells[0].Value.ToString();
                }
            }

        }

        #endregion

        #endregion

       
        
    }
}
