using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.Events.Inspector;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    /// <summary>
    /// Lists what made an incident's rules trigger, one row per rule, classification and match;
    /// selecting a row asks to show its match, and the rows of a data item can be highlighted.
    /// </summary>
    public class ClassificationDetailsGrid : UserControl
    {
        private const string RULE_COLUMN_ = "IncidentViewer_ClassificationDetails_Clm_Rule";
        private const string CLASSIFICATION_COLUMN_ = "IncidentViewer_ClassificationDetails_Clm_Classification";
        private const string MATCH_COLUMN_ = "IncidentViewer_ClassificationDetails_Clm_Match";

        private readonly ListView list_;
        private Font boldFont_;

        /// <summary>Raised when the user selects a row: its data item and match (null for none).</summary>
        public event EffectiveItemSelectedEventHandler EffectiveItemSelected;

        /// <summary>Creates the empty grid.</summary>
        public ClassificationDetailsGrid()
        {
            list_ = new ListView();
            list_.View = View.Details;
            list_.FullRowSelect = true;
            list_.HideSelection = false;
            list_.MultiSelect = false;
            list_.Dock = DockStyle.Fill;
            list_.Columns.Add(RULE_COLUMN_, 200);
            list_.Columns.Add(CLASSIFICATION_COLUMN_, 200);
            list_.Columns.Add(MATCH_COLUMN_, 200);
            list_.SelectedIndexChanged += list_SelectedIndexChanged_;
            Controls.Add(list_);
        }

        /// <summary>Sets the column titles.</summary>
        public void Localize(ResourceManager manager)
        {
            list_.Columns[0].Text = LocalizationUtils.GetString(manager, RULE_COLUMN_);
            list_.Columns[1].Text = LocalizationUtils.GetString(manager, CLASSIFICATION_COLUMN_);
            list_.Columns[2].Text = LocalizationUtils.GetString(manager, MATCH_COLUMN_);
        }

        /// <summary>Hides the rule names from a user who may not see policies.</summary>
        public void Init(bool isPolicyAware)
        {
            list_.Columns[0].Width = isPolicyAware ? 200 : 0;
        }

        /// <summary>Shows the triggers of an incident in place of the previous ones.</summary>
        public void ShowClassificationDetails(List<EffectiveIncidentItem> items)
        {
            list_.BeginUpdate();
            list_.Items.Clear();
            foreach (EffectiveIncidentItem item in items)
            {
                string match = item.IsSpecificInText ? string.Format("{0} ({1})", item.MatchedItemLocation.Location, item.MatchedItemLocation.Length) : string.Empty;
                ListViewItem row = new ListViewItem(new string[] { item.RuleName, item.ClassificationRule, match });
                row.Tag = item;
                list_.Items.Add(row);
            }
            list_.EndUpdate();
        }

        /// <summary>Marks the rows of the triggers found in a data item.</summary>
        public void HighlightItemClassifications(int dataItemId)
        {
            if (boldFont_ == null)
            {
                boldFont_ = new Font(list_.Font, FontStyle.Bold);
            }
            foreach (ListViewItem row in list_.Items)
            {
                if (((EffectiveIncidentItem)row.Tag).DataItemId == dataItemId)
                {
                    row.Font = boldFont_;
                }
            }
        }

        /// <summary>Removes every row's mark.</summary>
        public void ClearCurrentHighlights()
        {
            foreach (ListViewItem row in list_.Items)
            {
                row.Font = list_.Font;
            }
        }

        /// <summary>The matches found in a data item; null when there is none.</summary>
        public List<MatchedItemLocation> GetMatchedItemForDataItem(int dataItemId)
        {
            List<MatchedItemLocation> matches = new List<MatchedItemLocation>();
            foreach (ListViewItem row in list_.Items)
            {
                EffectiveIncidentItem item = (EffectiveIncidentItem)row.Tag;
                if (item.DataItemId == dataItemId && item.IsSpecificInText)
                {
                    matches.Add(item.MatchedItemLocation);
                }
            }
            return matches.Count == 0 ? null : matches;
        }

        /// <summary>Selects the next row with a match after the selected one, from the top after the last.</summary>
        public void SelectNextMatch()
        {
            int start = list_.SelectedIndices.Count == 0 ? -1 : list_.SelectedIndices[0];
            for (int i = 1; i <= list_.Items.Count; i++)
            {
                ListViewItem row = list_.Items[(start + i) % list_.Items.Count];
                if (((EffectiveIncidentItem)row.Tag).IsSpecificInText)
                {
                    row.Selected = true;
                    row.EnsureVisible();
                    return;
                }
            }
        }

        private void list_SelectedIndexChanged_(object sender, System.EventArgs e)
        {
            if (list_.SelectedItems.Count == 0 || EffectiveItemSelected == null)
            {
                return;
            }
            EffectiveIncidentItem item = (EffectiveIncidentItem)list_.SelectedItems[0].Tag;
            EffectiveItemSelected(new int[] { item.DataItemId }, item.MatchedItemLocation);
        }
    }
}
