using System;
using System.IO;
using System.Xml;
using Caltavex.Utils.CmdLine;
using Xunit;

namespace Caltavex.Tests.Utils
{
    public class CmdLineParserTests
    {
        private const string Definition_ =
            "<cmdline>" +
            "<option name='help' global='true'/>" +
            "<option name='backupFile' args='1'/>" +
            "<option name='silent'/>" +
            "<command name='restore'><use option='backupFile' required='true'/><use option='silent'/></command>" +
            "<command name='version'/>" +
            "</cmdline>";

        private static CmdLineParser Parse_(params string[] argv)
        {
            return new CmdLineParser(new XmlTextReader(new StringReader(Definition_)), argv, true);
        }

        [Fact]
        public void CommandWithOptionsAndArgumentIsParsed()
        {
            CmdLineParser parser = Parse_("RestoreTool.exe", "restore", "-silent", "-backupFile", "/tmp/b.zip");

            parser.Validate();
            Assert.Equal("restore", parser.GetEnabledCommand());
            Assert.True(parser.IsOptionEnabled("silent"));
            Assert.Equal("/tmp/b.zip", parser.GetOption("backupFile").GetArgument(0));
        }

        [Fact]
        public void MissingRequiredOptionOrArgumentFailsValidate()
        {
            Assert.Throws<ArgumentException>(() => Parse_("RestoreTool.exe", "restore", "-silent").Validate());
            Assert.Throws<ArgumentException>(() => Parse_("RestoreTool.exe", "restore", "-backupFile").Validate());
        }
    }
}
