using Caltavex.Utils.Platform.Features;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// A world's [Feature] method is reached by name through the FeatureManager, as worlds call each other.
    /// </summary>
    public class FeatureTests
    {
        private class World_
        {
            public string Opened;

            [Feature("Tests.OpenPolicyByName")]
            private string OpenPolicyByName_(string name)
            {
                Opened = name;
                return "opened " + name;
            }
        }

        [Fact]
        public void FeatureInvokedByNameReachesItsMethod()
        {
            World_ world = new World_();
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(world));

            Feature feature = FeatureManager.GetFeature("Tests.OpenPolicyByName");
            Assert.Equal("opened Default", feature.Invoke("Default"));
            Assert.Equal("Default", world.Opened);

            feature.Available = false;
            Assert.Throws<System.InvalidOperationException>(() => feature.Invoke("Other"));
            Assert.Null(FeatureManager.GetFeature("Tests.NoSuchFeature"));
        }
    }
}
