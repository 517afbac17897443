using System.Collections.Generic;
using System.Windows.Forms;

using Caltavex.Common.Agent.Interfaces;

namespace Caltavex.UI.Common.Messaging.Controls
{
    /// <summary>
    /// A free-text input of a message window; its value is the text.
    /// </summary>
    public class McTextBox : TextBox, IMcInputControl
    {
        /// <summary>
        /// Creates the input for the component <paramref name="id"/> with its default text.
        /// </summary>
        public McTextBox(string id, string defaultValue)
        {
            Id = id;
            Multiline = true;
            Height = 48;
            Text = defaultValue ?? string.Empty;
        }

        /// <inheritdoc/>
        public string Id { get; private set; }

        /// <inheritdoc/>
        public object Value
        {
            get { return Text; }
        }
    }

    /// <summary>
    /// A choice input of a message window; its value is the text of the chosen option.
    /// </summary>
    public class McComboBox : ComboBox, IMcInputControl
    {
        /// <summary>
        /// Creates the input for the component <paramref name="id"/>.
        /// </summary>
        public McComboBox(string id)
        {
            Id = id;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <inheritdoc/>
        public string Id { get; private set; }

        /// <inheritdoc/>
        public object Value
        {
            get { return SelectedItem == null ? string.Empty : SelectedItem.ToString(); }
        }
    }

    /// <summary>
    /// A check list of a message window; its value is the list of entries with the user's checks.
    /// </summary>
    public class McCheckList : CheckedListBox, IMcInputControl
    {
        private IList<CheckListEntry> entries_ = new List<CheckListEntry>();

        /// <summary>
        /// Creates the input for the component <paramref name="id"/>.
        /// </summary>
        public McCheckList(string id)
        {
            Id = id;
            CheckOnClick = true;
        }

        /// <inheritdoc/>
        public string Id { get; private set; }

        /// <inheritdoc/>
        public object Value
        {
            get
            {
                for (int i = 0; i < entries_.Count; i++)
                {
                    entries_[i].Checked = GetItemChecked(i);
                }
                return entries_;
            }
        }

        /// <summary>
        /// Lists the entries, checked as they are.
        /// </summary>
        public void SetEntries(IList<CheckListEntry> entries)
        {
            entries_ = entries;
            Items.Clear();
            foreach (CheckListEntry entry in entries)
            {
                Items.Add(entry.Title, entry.Checked);
            }
        }
    }
}
