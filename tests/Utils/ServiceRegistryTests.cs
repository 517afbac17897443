using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Services;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// Services are registered under the name their [Service] attribute gives and looked up by it
    /// through the container's "commonServiceRegistry", as the server and console do.
    /// </summary>
    public class ServiceRegistryTests
    {
        [Service("PolicyManager")]
        private class PolicyManagerAdapter_
        {
        }

        [Fact]
        public void ServiceIsFoundUnderTheNameItsTypeCarries()
        {
            DIUtils.InitializeContainer();
            try
            {
                BasicServiceRegistry registry = new BasicServiceRegistry();
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", registry);
                PolicyManagerAdapter_ adapter = new PolicyManagerAdapter_();
                LicensingInfo licensingInfo = new LicensingInfo();
                registry.RegisterService(adapter);
                registry.RegisterService(licensingInfo);

                IServiceRegistry found = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
                Assert.Same(adapter, found.GetService<object>("PolicyManager"));
                Assert.Same(licensingInfo, found.GetService<ILicensingInfo>());
                Assert.Same(licensingInfo, found.GetService<ILicensingInfo>("LicensingInfo"));
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }
    }
}
