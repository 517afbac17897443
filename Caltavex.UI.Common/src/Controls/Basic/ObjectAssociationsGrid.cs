using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Opens the directory object picker for a control that asks for it.
    /// </summary>
    public delegate void OpenSelectObjectFormDelegate(OpenSelectObjectFormArgs args);

    /// <summary>
    /// The directory objects something (a policy, a report) is associated with: a list under a
    /// header, with Add (the object picker) and Remove. Every change raises SetDirty.
    /// </summary>
    public class ObjectAssociationsGrid : UserControl
    {
        /// <summary>
        /// Resolves associations to their directory objects (for their current names).
        /// </summary>
        public delegate DirectoryObject[] GetDirectoryObjectsHandler(EntityDescriptor[] associations);

        private readonly ObjectAssociationsGridHeader header_ = new ObjectAssociationsGridHeader();
        private readonly ListView list_ = new ListView();
        private readonly Button add_ = new Button();
        private readonly Button remove_ = new Button();
        private readonly List<EntityDescriptor> associations_ = new List<EntityDescriptor>();

        /// <summary>Creates the empty grid.</summary>
        public ObjectAssociationsGrid()
        {
            list_.View = View.Details;
            list_.FullRowSelect = true;
            list_.HeaderStyle = ColumnHeaderStyle.None;
            list_.Columns.Add(string.Empty, -2);
            list_.Dock = DockStyle.Fill;
            list_.SelectedIndexChanged += delegate { remove_.Enabled = CanRemove_(); };
            header_.Dock = DockStyle.Top;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30, FlowDirection = FlowDirection.RightToLeft };
            remove_.Text = "Remove";
            remove_.Enabled = false;
            remove_.Click += delegate { Remove_(); };
            add_.Text = "Add...";
            add_.Click += delegate { Add_(); };
            buttons.Controls.Add(remove_);
            buttons.Controls.Add(add_);
            Controls.Add(list_);
            Controls.Add(header_);
            Controls.Add(buttons);
        }

        /// <summary>Raised when an association is added or removed.</summary>
        public event EventHandler SetDirty;

        /// <summary>The object types the picker offers.</summary>
        public DirectoryObject.ObjectType AvailableFilters { get; set; }

        /// <summary>Whether the picker starts filtered (kept for the designer).</summary>
        public bool Filtered { get; set; }

        /// <summary>Resolves the associations shown; without it the stored names are shown.</summary>
        public GetDirectoryObjectsHandler GetDirectoryObjectsImpl { get; set; }

        /// <summary>Opens the picker; without it the "SelectObjectForm" service is used.</summary>
        public OpenSelectObjectFormDelegate OpenSelectObjectFormHandler { get; set; }

        /// <summary>The header caption.</summary>
        public string HeaderCaption
        {
            get { return header_.Caption; }
            set { header_.Caption = value; }
        }

        /// <summary>The text shown while the list is empty.</summary>
        public string InstructionRowText { get; set; }

        /// <summary>The associations as they now stand.</summary>
        public EntityDescriptor[] Associations
        {
            get { return associations_.ToArray(); }
        }

        /// <summary>Shows the associations given (none for null).</summary>
        public void Init(EntityDescriptor[] associations)
        {
            associations_.Clear();
            if (associations != null)
            {
                associations_.AddRange(associations);
            }
            Fill_();
        }

        private void Fill_()
        {
            list_.Items.Clear();
            DirectoryObject[] objects = GetDirectoryObjectsImpl == null ? null : GetDirectoryObjectsImpl(associations_.ToArray());
            for (int i = 0; i < associations_.Count; i++)
            {
                string name = objects != null && i < objects.Length && objects[i] != null ? objects[i].Name : associations_[i].EntityName;
                list_.Items.Add(new ListViewItem(name) { Tag = associations_[i] });
            }
            if (associations_.Count == 0 && !string.IsNullOrEmpty(InstructionRowText))
            {
                list_.Items.Add(new ListViewItem(InstructionRowText) { ForeColor = System.Drawing.SystemColors.GrayText });
            }
            remove_.Enabled = CanRemove_();
        }

        private bool CanRemove_()
        {
            foreach (ListViewItem item in list_.SelectedItems)
            {
                EntityDescriptor association = item.Tag as EntityDescriptor;
                if (association != null && !association.ReadOnly)
                {
                    return true;
                }
            }
            return false;
        }

        private void Add_()
        {
            OpenSelectObjectFormArgs args = new OpenSelectObjectFormArgs(false, true, AvailableFilters, ObjectsSelected_, null);
            if (OpenSelectObjectFormHandler != null)
            {
                OpenSelectObjectFormHandler(args);
            }
            else
            {
                IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
                registry.GetService<ISelectObjectForm>("SelectObjectForm").OpenSelectObjectForm(args);
            }
        }

        /// <summary>Adds the chosen objects not yet associated.</summary>
        private void ObjectsSelected_(DirectoryObject[] selected)
        {
            bool added = false;
            foreach (DirectoryObject obj in selected ?? new DirectoryObject[0])
            {
                EntityDescriptor association = new EntityDescriptor(obj.Id, (uint)obj.Type, obj.Name, false);
                if (!associations_.Contains(association))
                {
                    associations_.Add(association);
                    added = true;
                }
            }
            if (added)
            {
                Fill_();
                OnSetDirty_();
            }
        }

        private void Remove_()
        {
            foreach (ListViewItem item in list_.SelectedItems)
            {
                EntityDescriptor association = item.Tag as EntityDescriptor;
                if (association != null && !association.ReadOnly)
                {
                    associations_.Remove(association);
                }
            }
            Fill_();
            OnSetDirty_();
        }

        private void OnSetDirty_()
        {
            if (SetDirty != null)
            {
                SetDirty(this, EventArgs.Empty);
            }
        }
    }
}
