namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// The inspection engine the channel plug-ins hand their incidents to.
    /// </summary>
    public interface IDataInspector
    {
        /// <summary>Inspects the job and waits for its decision.</summary>
        IInspectionStatus Inspect(IInspectionJob job);

        /// <summary>Queues the job for inspection and returns at once.</summary>
        void BeginInspect(IInspectionJob job);
    }
}
