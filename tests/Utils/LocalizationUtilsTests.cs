using System;
using System.Globalization;
using System.IO;
using System.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// Strings come from the resources opened by name: plain and enum keys, formatted, and the
    /// localized message of an error code.
    /// </summary>
    public class LocalizationUtilsTests
    {
        private enum Strings
        {
            Title
        }

        [Fact]
        public void ReadsStringsAndErrorMessagesOfAResourceOpenedByName()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            using (ResourceWriter writer = new ResourceWriter(Path.Combine(dir, "Test.Strings.resources")))
            {
                writer.AddResource("Greeting", "Hello {0}");
                writer.AddResource("LocalizationUtilsTests+Strings_Title", "The title");
                writer.AddResource("Error_ObjectLocked", "Locked by {0}");
            }
            LocalizationUtils.CultureInfo = CultureInfo.InvariantCulture;
            LocalizationUtils.ResourceDirectory = dir;
            try
            {
                ResourceManager strings = LocalizationUtils.OpenResource("Test.Strings");

                Assert.Equal("Hello Ann", LocalizationUtils.GetString(strings, "Greeting", "Ann"));
                Assert.Equal("The title", LocalizationUtils.GetString(strings, Strings.Title));
                Assert.Equal("Missing", LocalizationUtils.GetString(strings, "Missing"));
                Assert.Equal("Locked by bob", LocalizationUtils.GetErrorText(strings,
                    new SOperationAbortedException(Errors.ObjectLocked, "bob")));
                Assert.Equal("AccessDenied: x", LocalizationUtils.GetErrorText(strings,
                    new SOperationAbortedException(Errors.AccessDenied, "x")));
                Assert.Throws<SOperationAbortedException>(() => LocalizationUtils.OpenResource("No.Such.Strings"));
            }
            finally
            {
                LocalizationUtils.ResourceDirectory = null;
                LocalizationUtils.CultureInfo = null;
            }
        }
    }
}
