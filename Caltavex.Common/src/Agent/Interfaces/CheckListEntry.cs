using System;

namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// One entry of a check list a message asks the user to fill, such as a classification the
    /// user can pick by hand.
    /// </summary>
    [Serializable]
    public class CheckListEntry
    {
        /// <summary>
        /// Creates the entry <paramref name="id"/>.
        /// </summary>
        public CheckListEntry(int id, string title, string description, bool isChecked)
        {
            Id = id;
            Title = title;
            Description = description;
            Checked = isChecked;
        }

        /// <summary>The entry id.</summary>
        public int Id { get; private set; }

        /// <summary>The text shown for the entry.</summary>
        public string Title { get; private set; }

        /// <summary>The explanation of the entry.</summary>
        public string Description { get; private set; }

        /// <summary>True when the entry is checked.</summary>
        public bool Checked { get; set; }
    }
}
