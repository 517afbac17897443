using System;
using System.IO;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// Tracers write their entries to the log file, above their threshold, and roll the file.
    /// </summary>
    public class TracerTests
    {
        [Fact]
        public void WritesEntriesAtOrAboveItsLevelToTheLogFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Tracer tracer = TracerFactory.GetAsyncRollingFileTracer("Job", dir, "job", 2, 0, TraceLevels.Error);
            tracer.TraceLevel = TraceLevels.Warning;

            tracer.Info("hidden {0}", 1);
            tracer.Clone("Sub").Warning("shown {0}", 2);
            tracer.Error(new InvalidOperationException("boom"), "braces {0} kept");
            TracerFactory.Shutdown();

            string log = File.ReadAllText(Path.Combine(dir, "job.log"));
            Assert.DoesNotContain("hidden", log);
            Assert.Contains("Warning Sub - shown 2", log);
            Assert.Contains("braces {0} kept", log);
            Assert.Contains("InvalidOperationException: boom", log);
        }

        [Fact]
        public void RollsTheFileKeepingAtMostTheGivenCount()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Tracer tracer = TracerFactory.GetAsyncRollingFileTracer("Roll", dir, "roll", 3, 100, TraceLevels.Error);
            for (int i = 0; i < 10; i++)
            {
                tracer.Error("entry {0}", i);
            }
            TracerFactory.Shutdown();

            string[] files = Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName);
            Array.Sort(files);
            Assert.Equal(new[] { "roll.log.1", "roll.log.2" }, files);
            Assert.Contains("entry 9", File.ReadAllText(Path.Combine(dir, "roll.log.1")));
        }

        [Fact]
        public void ConfigurationNamesTheLogFileAndLevel()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string config = Path.Combine(dir, "serverconfig.xml");
            string log = Path.Combine(dir, "server.log");
            File.WriteAllText(config, "<root><tracer file=\"" + log + "\" level=\"Error\"/></root>");

            TracerFactory.Configure(config);
            Tracer tracer = TracerFactory.GetTracer(typeof(TracerTests));
            tracer.Warning("dropped");
            tracer.Error("kept");
            TracerFactory.Configure(Path.Combine(dir, "missing.xml"));
            TracerFactory.Shutdown();

            string text = File.ReadAllText(log);
            Assert.Contains("Error   TracerTests - kept", text);
            Assert.DoesNotContain("dropped", text);
        }
    }
}
