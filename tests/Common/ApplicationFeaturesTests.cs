using Caltavex.Common;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// A licence is asked for a feature by the feature's text, so the text must be the feature's
    /// own name (under Mono an alias of the value would be named instead).
    /// </summary>
    public class ApplicationFeaturesTests
    {
        [Fact]
        public void FeatureTextIsItsOwnName()
        {
            Assert.Equal("Inspector", ApplicationFeatures.Inspector.ToString());
            Assert.Equal("DataSecurity", ApplicationFeatures.DataSecurity.ToString());
            Assert.Equal("None", ApplicationFeatures.None.ToString());
        }
    }
}
