/*
 * A list box that keeps wrapped items in descending priority order and lets the user reorder them
 * with up and down buttons. The move handlers swap both position and priority with the
 * neighbouring item, so display order and priority order stay matched. GetPrioritizedValues reads
 * the items back keyed by priority. The selection handler enables a button only when its move
 * stays inside the list.
 */
using System;
using System.Collections.Generic;

using Caltavex.UI.Common.Controls.Layout;
using Xceed.Editors;
using Xceed.UI;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    public partial class PriorityListbox : System.Windows.Forms.UserControl
    {
        public PriorityListbox()
        {
            InitializeComponent();

            // disable buttons by default
            moveDownButton_.Enabled = false;
            moveUpButton_.Enabled = false;
        }

        public void AddItem(object data, long priority)
        {
            if (listbox_.Items.Count == 0)
                listbox_.Items.Add(new PrioritizedObject(data, priority));
            else
            {
                // Finds the first item whose priority is lower than the new one and inserts the
                // new item before it, so equal priorities go after the existing ones. Example:
                // with 9, 5, 2 and a new 5, index passes 9 and 5, stops at 2, and the new item
                // lands at index 2.
                int index = 0;
                foreach (object o in listbox_.Items)
                {
                    PrioritizedObject po = o as PrioritizedObject;
                    if (priority > po.Priority)
                        break;
                    index++;
                }

                listbox_.Items.Insert(index, new PrioritizedObject(data, priority));
            }
        }

        /// <summary>
        /// SortedList orders keys ascending, so the result starts with the bottom item of the list.
        /// Two items with the same priority make Add throw ArgumentException.
        /// </summary>
        public SortedList<long, object> GetPrioritizedValues()
        {
            SortedList<long, object> result = new SortedList<long, object>();

            foreach (object o in listbox_.Items)
            {
                PrioritizedObject po = (PrioritizedObject)o;
                result.Add(po.Priority, po.Obj);
            }

            return result;
        }

        #region Up/Down buttons

        private void moveUpButton_Click_(object sender, EventArgs e)
        {
            if (listbox_.SelectedIndices.Count == 0)
                return;

            // Ascending order moves upper items first, so the later indices read here are not
            // shifted. This relies on the up button being disabled while index 0 is selected, or
            // readingIndex - 1 is -1.
            // The indices are read from a copy: the moves below change the selection, and Mono's
            // collection refuses an enumeration of a selection that changed.
            foreach (int readingIndex in new List<int>(System.Linq.Enumerable.Cast<int>(listbox_.SelectedIndices)))
            {
                // get the two items
                PrioritizedObject p1 = (PrioritizedObject)listbox_.Items[readingIndex];
                PrioritizedObject p2 = (PrioritizedObject)listbox_.Items[readingIndex - 1];

                // swap priorities
                long tmpPriority = p1.Priority;
                // The moved item takes its upper neighbour's higher priority and the neighbour
                // takes the lower one, so the list stays in descending order.
                p1.Priority = p2.Priority;
                p2.Priority = tmpPriority;

                // swap items in list box
                listbox_.Items.RemoveAt(readingIndex);
                listbox_.Items.Insert(readingIndex - 1, p1);

                listbox_.SelectedIndex = readingIndex - 1;
            }
        }

        private void moveDownButton_Click_(object sender, EventArgs e)
        {
            if (listbox_.SelectedIndices.Count == 0)
                return;

            // Works from the last selected index down, so lower items move first and the indices
            // above them are not yet shifted. readingIndex + 1 relies on the down button being
            // disabled while the last item is selected.
            for (int i = listbox_.SelectedIndices.Count - 1; i >= 0; i--)
            {
                int readingIndex = listbox_.SelectedIndices[i];

                // get the two items
                PrioritizedObject p1 = (PrioritizedObject)listbox_.Items[readingIndex];
                PrioritizedObject p2 = (PrioritizedObject)listbox_.Items[readingIndex + 1];

                // swap priorities
                long tmpPriority = p1.Priority;
                p1.Priority = p2.Priority;
                p2.Priority = tmpPriority;

                // swap items in list box
                listbox_.Items.RemoveAt(readingIndex);
                listbox_.Items.Insert(readingIndex + 1, p1);

                listbox_.SelectedIndex = readingIndex + 1;
            }
        }

        private void listbox_SelectedIndexChanged_(object sender, EventArgs e)
        {
            // With an empty list, Count - 1 is -1, so nothing gets disabled. An empty selection
            // also leaves both buttons enabled, and the click handlers then return early.
            moveUpButton_.Enabled = !listbox_.SelectedIndices.Contains(0);
            moveDownButton_.Enabled = !listbox_.SelectedIndices.Contains(listbox_.Items.Count - 1);
        }

        #endregion

        #region PrioritizedObject class

        private class PrioritizedObject
        {
            private object obj_;
            private long priority_;

            public PrioritizedObject(object obj, long priority)
            {
                obj_ = obj;
                priority_ = priority;
            }

            public object Obj
            {
                get { return obj_; }
            }

            public long Priority
            {
                get { return priority_; }
                set { priority_ = value; }
            }

            public override string ToString()
            {
                // ListBox shows each entry through ToString, so the wrapper displays the wrapped
                // value's own text.
                return obj_.ToString();
            }
        }

        #endregion
    }
}
