using System.Xml;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Services;
using Xunit;

namespace Caltavex.Tests.UIcommon
{
    /// <summary>
    /// The console's worlds are built by type from the worlds XML, their constructors filled from
    /// the container, and left out when their licence features are off.
    /// </summary>
    public class WorldsTests
    {
        public class TestWorld : BaseWorld
        {
            public readonly IServiceRegistry Registry;
            public XmlElement Settings;

            public TestWorld(IServiceRegistry registry)
            {
                Registry = registry;
                name_ = "TestWorld";
            }

            public override void Initialize(XmlElement initElement)
            {
                Settings = initElement;
            }
        }

        public class ReportsTestWorld : TestWorld
        {
            public ReportsTestWorld(IServiceRegistry registry) : base(registry)
            {
                name_ = "ReportsTestWorld";
            }
        }

        [Fact]
        public void WorldsAreCreatedByTypeFromTheWorldsXml()
        {
            DIUtils.InitializeContainer();
            try
            {
                IServiceRegistry registry = new BasicServiceRegistry();
                DIUtils.AddDependencyInstance("commonServiceRegistry", registry);
                XmlDocument xml = new XmlDocument();
                xml.LoadXml("<worlds><world type='" + typeof(TestWorld).AssemblyQualifiedName + "'><windowConfig/></world>"
                            + "<world type='" + typeof(ReportsTestWorld).AssemblyQualifiedName + "' features='Reporting'/></worlds>");

                var worlds = new WorldsManager(new XmlWorldsConfiguration(xml)).GetWorlds(new LicensingInfo());

                Assert.Equal(new[] { "TestWorld" }, worlds.Keys);
                TestWorld world = (TestWorld)worlds["TestWorld"];
                Assert.Same(registry, world.Registry);
                Assert.Equal("windowConfig", world.Settings.FirstChild.Name);
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }
    }
}
