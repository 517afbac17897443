using System;
using System.IO;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// A configuration kept in a DB table reads back the typed values written to it, and the
    /// scheduled reports stored in one come back with their schedules.
    /// </summary>
    public class ReadWriteDBConfigurationTests
    {
        [Fact]
        public void TypedValuesAndTaskSchedulesRoundTripThroughTheTable()
        {
            string path = Path.GetTempFileName();
            Tracer tracer = new Tracer(new NullTraceWriter());
            try
            {
                using (DBManager db = new DBManager(new SQLiteDBProvider(tracer, new DBInfo(string.Empty, path, DBProviders.SQLite)), tracer))
                {
                    db.ExecuteNonQuery("CREATE TABLE scheduledreports (name TEXT PRIMARY KEY, type TEXT, value TEXT)");
                    ReadWriteDBConfiguration config = new ReadWriteDBConfiguration(tracer, db, "scheduledreports");
                    int changes = 0;
                    config.OnConfigurationChange += () => changes++;
                    DateTime when = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);

                    config.AcquireModificationLock();
                    config["enabled"] = true;
                    config["when"] = when;
                    config["enabled"] = false;
                    config.ReleaseModificationLock();
                    ConfigBasedTasksScheduler.SetTaskConfig(config, "7", "<report/>", new[] { Schedule.Periodic(1, 0, 0) });

                    Assert.Equal(2, changes);
                    Assert.Equal(false, config["enabled"]);
                    Assert.Equal(when, config["when"]);
                    object taskConfig;
                    Schedule[] schedules;
                    Assert.True(ConfigBasedTasksScheduler.GetTaskConfig(config, "7", out taskConfig, out schedules));
                    Assert.Equal("<report/>", taskConfig);
                    Assert.Equal(Schedule.Periodic(1, 0, 0).ToString(), schedules[0].ToString());
                    ConfigBasedTasksScheduler.RemoveTaskConfig(config, "7");
                    Assert.False(ConfigBasedTasksScheduler.GetTaskConfig(config, "7", out taskConfig, out schedules));
                    Assert.Equal(2, config.ItemCount);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
