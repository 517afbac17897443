using Caltavex.Common.Domain;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// Receives the directory objects chosen when the object picker closes (an empty array when
    /// nothing was chosen).
    /// </summary>
    public delegate void SelectObjectFormClosedDelegate(DirectoryObject[] selectedObjects);

    /// <summary>
    /// Receives the directory objects checked when the picker's Apply button is pressed.
    /// </summary>
    public delegate void ApplyClickedDelegate(DirectoryObject[] checkedObjects);

    /// <summary>
    /// The directory object picker offered as a service ("SelectObjectForm").
    /// </summary>
    public interface ISelectObjectForm
    {
        /// <summary>
        /// Shows the picker modally and hands the choice to the arguments' handlers.
        /// </summary>
        void OpenSelectObjectForm(OpenSelectObjectFormArgs args);
    }

    /// <summary>
    /// How the object picker is opened and who hears of the choice.
    /// </summary>
    public class OpenSelectObjectFormArgs
    {
        /// <summary>
        /// The filter also starts as the available filters.
        /// </summary>
        public OpenSelectObjectFormArgs(bool showApply, bool showCheckBoxes, DirectoryObject.ObjectType filter,
            SelectObjectFormClosedDelegate okClickedHandler, ApplyClickedDelegate applyClickedHandler)
        {
            ShowApply = showApply;
            ShowCheckBoxes = showCheckBoxes;
            Filter = filter;
            AvailableFilters = filter;
            OkClickedHandler = okClickedHandler;
            ApplyClickedHandler = applyClickedHandler;
        }

        /// <summary>Whether the Apply button is shown.</summary>
        public bool ShowApply { get; set; }

        /// <summary>Whether objects are chosen by check boxes (several) or by selection (one).</summary>
        public bool ShowCheckBoxes { get; set; }

        /// <summary>The object types the picker starts with.</summary>
        public DirectoryObject.ObjectType Filter { get; set; }

        /// <summary>The object types the user may choose among.</summary>
        public DirectoryObject.ObjectType AvailableFilters { get; set; }

        /// <summary>Called when the picker closes, with the chosen objects.</summary>
        public SelectObjectFormClosedDelegate OkClickedHandler { get; set; }

        /// <summary>Called on each Apply, with the checked objects.</summary>
        public ApplyClickedDelegate ApplyClickedHandler { get; set; }

        /// <summary>Whether an Apply handler was given.</summary>
        public bool IsApplyClickedHandlerDefined
        {
            get { return ApplyClickedHandler != null; }
        }
    }
}
