using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Caltavex.Common.Events;
using Caltavex.UI.Common.Features;
using Caltavex.Utils.Platform.Features;
using Xunit;

namespace Caltavex.Tests.Console
{
    /// <summary>
    /// A browseLogs run finds the console already running (its lock) and hands it the query,
    /// which that console opens through the logs world's feature; under Mono, whose named mutexes
    /// and events stay within their process.
    /// </summary>
    public class BrowseLogsTests
    {
        private class World_
        {
            public QueryData Opened;

            [Feature("OpenEventQueryWithQueryData")]
            public void Open(QueryData data)
            {
                Opened = data;
            }
        }

        [Fact]
        public void ASecondRunHandsItsQueryToTheRunningConsole()
        {
            Type runner = Assembly.Load("ManagementConsole").GetType("Caltavex.Protector.Admin.App.WinForm.Runner");
            Func<string, FieldInfo> field = name => runner.GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
            Func<string, MethodInfo> method = name => runner.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
            string lockFile = Path.GetTempPath() + "/CaltavexManagementConsole.lock";
            World_ world = new World_();
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(world));
            field("invoker_").SetValue(null, new EventWorldFeaturesInvoker());
            field("stopThreads_").SetValue(null, false);
            File.WriteAllText(lockFile, "no console");
            Thread console = new Thread(() => method("WaitForBrowseLogs_").Invoke(null, null));
            try
            {
                Assert.True((bool)method("TakeConsoleLock_").Invoke(null, null));
                Assert.False((bool)method("TakeConsoleLock_").Invoke(null, null));
                console.Start();

                QueryData query = new QueryData();
                query[QueryData.Fields.USER] = "bob";
                field("queryData_").SetValue(null, query);
                method("ConnectToExistingConsole_").Invoke(null, null);
                for (int i = 0; i < 100 && world.Opened == null; i++)
                {
                    Thread.Sleep(100);
                }

                Assert.Equal("bob", world.Opened[QueryData.Fields.USER]);
            }
            finally
            {
                field("stopThreads_").SetValue(null, true);
                if (console.IsAlive) console.Join();
                field("queryData_").SetValue(null, null);
                File.Delete(lockFile);
            }
        }
    }
}
