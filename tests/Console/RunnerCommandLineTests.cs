using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Utils.CmdLine;
using Caltavex.Utils.Resources;
using Xunit;

namespace Caltavex.Tests.Console
{
    /// <summary>
    /// ManagementConsole.exe reads its command line through its embedded cmdlineconf.xml.
    /// </summary>
    public class RunnerCommandLineTests
    {
        private static CmdLineParser Parse_(params string[] argv)
        {
            using (Stream stream = ResourceUtils.GetResourceStream(Assembly.Load("ManagementConsole"), "Caltavex.Protector.Admin.App.WinForm.cmdlineconf.xml"))
            {
                return new CmdLineParser(new XmlTextReader(stream), argv, false);
            }
        }

        [Fact]
        public void SendLogsTakesItsFilesAndPort()
        {
            CmdLineParser parser = Parse_("sendLogs", "-slgFiles", "a.slg", "b.slg", "-port", "8080", "-leaveFiles");

            parser.Validate();
            Assert.Equal("sendLogs", parser.GetEnabledCommand());
            Assert.Equal(2, parser.GetOption("slgFiles").ArgumentCount);
            Assert.Equal("8080", parser.GetOption("port").GetArgument(0));
            Assert.True(parser.IsOptionEnabled("leaveFiles"));
        }

        [Fact]
        public void BrowseLogsTakesEveryQueryField()
        {
            foreach (QueryData.Fields field in Enum.GetValues(typeof(QueryData.Fields)))
            {
                CmdLineParser parser = Parse_("browseLogs", "-" + field, "value");
                parser.Validate();
                Assert.Equal("value", parser.GetOption(field.ToString()).GetArgument(0));
            }
        }

        [Fact]
        public void OptionsOfAnotherCommandAreRefusedButHelpAndNoLoginGoAnywhere()
        {
            Assert.Throws<ArgumentException>(() => Parse_("browseLogs", "-slgFolder", "logs").Validate());
            Parse_("-noLogin").Validate();
            CmdLineParser parser = Parse_("sendLogs", "-help");
            parser.Validate();
            Assert.Contains("browseLogs", parser.GetDefaultHelpString());
        }
    }
}
