using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Install
{
    public class SetupStepsTests
    {
        [Fact]
        public void UpgradeIsRefusedWhenTheServerRolesAreInAnotherLanguage()
        {
            LanguageValidator validator = new LanguageValidator(LocalizationUtils.OpenResource(BaseStep.RESOURCE_NAME),
                new Tracer(new NullTraceWriter()));
            using (IConfiguration config = new ReadWriteMemoryConfiguration())
            {
                config.AcquireModificationLock();
                config["userRoleManagerXml"] = "<roles><group name='Super Administrators'/></roles>";
                Assert.True(validator.Validate(config));
                Assert.Equal(string.Empty, validator.MessageString);

                config["userRoleManagerXml"] = "<roles><group name='Super-Administrateurs'/></roles>";
                Assert.False(validator.Validate(config));
                Assert.StartsWith("The installed server uses another language", validator.MessageString);
            }
        }
    }
}
