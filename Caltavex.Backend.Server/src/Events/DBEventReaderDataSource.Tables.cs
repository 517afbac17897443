namespace Caltavex.Backend.Server.Events
{
    public partial class DBEventReaderDataSource
    {
        /// <summary>The tables of the directory objects events are matched against.</summary>
        private enum Tables
        {
            Computers,
            Users,
            Devices
        }
    }
}
