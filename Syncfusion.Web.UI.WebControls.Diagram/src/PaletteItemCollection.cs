using System;
using System.Collections;

namespace Syncfusion.Web.UI.WebControls.Diagram
{
    /// <summary>
    /// Represents a collection of <see cref="PaletteItem"/> objects.
    /// </summary>
    public class PaletteItemCollection : CollectionBase
    {
        /// <summary>
        /// Starts true, matching PaletteDefaults.ExpandSingleGroup. While it is true, expanding one
        /// item collapses all the others.
        /// </summary>
        private bool m_bExpandSingleGroup = true;	// expand single group
        /// <summary>
        /// This flag is cleared just before each other item is collapsed. A change event raised by
        /// that collapse then skips the sweep instead of starting another one. The flag is set back
        /// to true when the handler ends.
        /// </summary>
        private bool FirstChange = true;

        /// <summary>
        /// Initializes an instance of <see cref="PaletteItemCollection"/> class
        /// </summary>
        public PaletteItemCollection()
        {
        }

        #region public properties
        /// <summary>
        /// Indexer of the palette item collection
        /// </summary>
        public PaletteItem this[int index]
        {
            get
            {
                return (PaletteItem)List[index];
            }
            set
            {
                value.PropertyChanged += new ExpandProperyChangedEventHandler(OnItemExpandProperyChanged);
                List[index] = value;
            }
        }

        /// <summary>
        /// Expand only one item at a time in the palette group bar
        /// </summary>
        public bool ExpandSingleGroup
        {
            get
            {
                return m_bExpandSingleGroup;
            }
            set
            {
                // Setting the current value again does nothing. Turning the rule on collapses
                // every item, so none is left expanded. Turning it off leaves the items as they
                // are.
                if(m_bExpandSingleGroup != value)
				{
					m_bExpandSingleGroup = value;
					if(m_bExpandSingleGroup)
					{
						foreach(PaletteItem item in List)
						{
							item.Expanded = false;
						}
					}
				}
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Add item to the collection
        /// </summary>
        /// <param name="value">value to add</param>
        /// <returns>index of the added item</returns>
        public int Add(PaletteItem value)
        {
            // The handler is attached before the item is stored, so items added here follow the
            // single-expand rule. Adding the same item twice attaches the handler twice. A null
            // value throws here, before the list is touched.
            value.PropertyChanged += new ExpandProperyChangedEventHandler(OnItemExpandProperyChanged);
            return List.Add(value);
        }

        /// <summary>
        /// Get index of the item
        /// </summary>
        /// <param name="value">value to look for</param>
        /// <returns>zero based index of the item</returns>
        public int IndexOf(PaletteItem value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Insert item in the collection
        /// </summary>
        /// <param name="index">position to insert at</param>
        /// <param name="value">value to insert</param>
        public void Insert(int index, PaletteItem value)
        {
            // As in Add, the handler is attached before insertion so the new item follows the
            // single-expand rule.
            value.PropertyChanged += new ExpandProperyChangedEventHandler(OnItemExpandProperyChanged);
            List.Insert(index, value);
        }

        /// <summary>
        /// Remove item from the collection
        /// </summary>
        /// <param name="value">value to remove</param>
        public void Remove(PaletteItem value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Check if the collection contains the item
        /// </summary>
        /// <param name="value">value to look for</param>
        /// <returns>bool indicating if the collection contains the item</returns>
        public bool Contains(PaletteItem value)
        {
            return List.Contains(value);
        }
        #endregion

        #region private methods
        /// <summary>
        /// This runs on every change an item reports, whether the sender expanded or collapsed.
        /// Each item that is not Equals to the sender is set to collapsed. Nothing happens while
        /// ExpandSingleGroup is false.
        /// </summary>
        private void OnItemExpandProperyChanged(object sender, PaletteItemEventArgs e)
        {
            if(m_bExpandSingleGroup && FirstChange)
            {
				foreach(PaletteItem item in List)
				{
					if(!item.Equals(sender))
					{
						FirstChange = false;
						item.Expanded = false;
					}
				}
            }
			FirstChange = true;
        }
        #endregion

        #region overridden methods of the collection base class
        /// <summary>
        /// Performs additional custom processes when inserting a new element into the <see cref="PaletteItemCollection"/> instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
        protected override void OnInsert(int index, Object value)
        {
        }

        /// <summary>
        /// Performs additional custom processes when removing a <see cref="PaletteItem"/> instance.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove from index.</param>
        protected override void OnRemove(int index, Object value)
        {
        }

        /// <summary>
        /// Performs additional custom processes when setting a <see cref="PaletteItem"/> instance.
        /// </summary>
        /// <param name="index">The zero-based index at which oldValue can be found.</param>
        /// <param name="oldValue">The value to replace with newValue.</param>
        /// <param name="newValue">The new value of the element at index.</param>
        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
        }

        /// <summary>
        /// Performs additional custom processes when validating a value.
        /// </summary>
        /// <param name="value">The <see cref="PaletteItem"/> instance to validate.</param>
        protected override void OnValidate(Object value)
        {
            // This compares the exact runtime type, so a subclass of PaletteItem is rejected as
            // well.
            if(value.GetType() != typeof(PaletteItem))
                throw new ArgumentException("Value must be of type PaletteItem.", "value");
        }
        #endregion
    }
}
