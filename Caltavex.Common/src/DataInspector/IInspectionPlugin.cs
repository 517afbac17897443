namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// The entry of data into inspection.
    /// </summary>
    public interface IInspectionPlugin
    {
        /// <summary>
        /// Starts inspecting the incident described by the XML <paramref name="dataInfo"/> and
        /// returns the id of the inspection, or null when it could not start.
        /// </summary>
        string StartInspectDataText(string dataInfo);

        /// <summary>
        /// Waits until the inspection <paramref name="inspectionUid"/> is decided and returns the
        /// decision.
        /// </summary>
        int WaitForInspectionCompletion(string inspectionUid);
    }
}
