/*
 * Shows an application name in a large-font label above a two-column key/value grid, as a
 * modal-style dialog closed by its OK button. The form is created empty; Init must then be called
 * once to set the resource manager, add the Key and Value columns, fill the rows, style the grid,
 * set the localized title and split the column widths. After that, the grid's Resize handler keeps
 * the two columns filling the visible width.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Grid;
using Caltavex.Common.Policy;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;


namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public partial class ApplicationInformation : Form
    {
        #region Strings

        /// <summary>
        /// Resource keys for this dialog; Localize reads only the title key.
        /// </summary>
        private abstract class Strings
        {
            public const String ApplicationInformation_Title = "ApplicationInformation_Title";
            public const String ApplicationInformation_Grid_Title = "ApplicationInformation_Grid_Title";
            public const String OK = "OK";
            public const String Cancel = "Cancel";
        }

        #endregion

        public ApplicationInformation()
        {
            InitializeComponent();
        }

        #region private

        /// <summary>
        /// Adds one row per pair, key in cell 0 and value in cell 1, so the two columns must
        /// already exist; an empty dictionary leaves the grid with no rows.
        /// </summary>
        private void PopulateGridDataFromDictionary(IDictionary<string, string> data)
        {
            foreach (var item in data)
            {
                DataRow newData = _grid.DataRows.AddNew();
                newData.Cells[0].Value = item.Key;
                newData.Cells[1].Value = item.Value;
            }
        }

        #endregion

        /// <summary>
        /// Columns are added before the rows are filled because each new row takes its cells from
        /// the columns. Localize runs after _appName is set because the title is formatted with it.
        /// </summary>
        public void Init(IPolicyManager pm, ResourceManager rm, IDictionary<string, string> data, string appName)
        {
            _resourceManager = rm;
            Column keyColumn = new Column("Key", typeof(String));
            _grid.Columns.Add(keyColumn);

            Column valueColumn = new Column("Value", typeof(String));
            _grid.Columns.Add(valueColumn);

            _labelApplicationName.Font = LocalizationUtils.HugeFont;
            _appName = appName;
            _labelApplicationName.Text = _appName;
            PopulateGridDataFromDictionary(data);
            ControlUtils.SetGridStyle(_grid);
            Localize();
            _ResizeGridColumns();
            // initialize help
            this._buttonHelp.HelpTopic = HelpTopics.PolicyWorld.ApplicationControl.ApplicationInfo;
        }

        /// <summary>
        /// The button text is a fixed literal and does not come from the resource manager.
        /// </summary>
        public void Localize()
        {
            Text = String.Format(LocalizationUtils.GetString(_resourceManager, Strings.ApplicationInformation_Title),
                    _appName);
            _buttonOK.Text = "Close";
        }

        /// <summary>
        /// Resize can fire from the designer wiring before Init adds the columns, hence the count
        /// check. Example: a display width of 317 gives the first column 158 and the second 159, so
        /// together they always fill the width.
        /// </summary>
        private void _ResizeGridColumns()
        {
            if (_grid.Columns.Count > 0)
            {
                _grid.Columns[0].Width = _grid.DisplayRectangle.Width / 2;
                _grid.Columns[1].Width = _grid.DisplayRectangle.Width - _grid.Columns[0].Width;
            }
        }

        private void _grid_Resize(object sender, EventArgs e)
        {
            _ResizeGridColumns();
        }
    }
}
