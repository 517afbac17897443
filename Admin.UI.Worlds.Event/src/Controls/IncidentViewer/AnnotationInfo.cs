/*
 * Plain data holders for incident descriptions. AnnotationInfo marks a character range by its
 * start location and length. IncidentDescription gathers the description text, its formatted form,
 * a destination file name, a list of annotation ranges and a list of items, each tied to a
 * position in the description.
 */
using System.Collections.Generic;
using Caltavex.Common.DataInspector;

namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    public class AnnotationInfo
    {
        public AnnotationInfo(int location, int length)
        {
            Location = location;
            Length = length;
        }

        public int Location { get; set; }
        public int Length { get; set; }
    }

    public class IncidentDescription
    {
        public IncidentDescription()
        {
            // Both lists are created here, so they are empty rather than null unless a caller
            // assigns null through the setters.
            AnnotationsList = new List<AnnotationInfo>();
            ItemHoldersList = new List<ItemHolder>();
        }

        public List<AnnotationInfo> AnnotationsList { get; set; }
        public List<ItemHolder> ItemHoldersList { get; set; }
        public string Text { get; set; }
        public string ForamttedText { get; set; }
        public string DestinedFileName { get; set; }


        /// <summary>
        /// Pairs an ItemData with the character position where it appears in the description. It is
        /// a struct, so reading an element from ItemHoldersList yields a copy, and changing a field
        /// of that copy leaves the stored element unchanged.
        /// </summary>
        public struct ItemHolder
        {
            public int LocationInDescription;
            public ItemData Item;

            public ItemHolder(int locationInDescription, ItemData item)
            {
                Item = item;
                LocationInDescription = locationInDescription;
            }
        }
    } 
}
