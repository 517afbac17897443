using System.Collections.Generic;
using System.Data;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Tests.Admin;
using Caltavex.Tests.Host;
using Xunit;

namespace Caltavex.Tests.Worlds
{
    /// <summary>
    /// The clients world shows the organization of a new server (its built-in containers) in its
    /// tree, and the computers of the checked containers in its grid.
    /// </summary>
    public class ClientsWorldTests
    {
        [Fact]
        public void TheBuiltInContainersMakeTheTreeAndACheckedOneListsItsComputers()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                server.Execute("INSERT INTO computers (Name, DN, ClientId, Served) VALUES ('LAPTOP-7', 2, 'LAPTOP-7', 1)");
                DBDomainManagerDataSource domain = new DBDomainManagerDataSource(server.Tracer, server.Factory);
                // The level types the server's domain manager asks for.
                DirectoryObject[] organization = domain.GetOrganizationHierarchy(new uint[0], new Dictionary<LevelType, bool>
                    { { LevelType.VirtualOUs, true }, { LevelType.DomainVirtualOUs, true }, { LevelType.Mobile, true } });
                using (DomainTree tree = new DomainTree())
                {
                    tree.Filter = DirectoryObject.ObjectType.Root | DirectoryObject.ObjectType.OrganizationalUnit;
                    tree.DomainLogic = new DomainTreeLogic((IDomainManager)new DomainTreeTests.DomainManager_(organization).GetTransparentProxy(), false);
                    tree.Init();

                    Assert.Equal(4, tree.Count);
                    Assert.True(tree.SelectByPath(2));
                }

                // The grid searches the checked paths as SearchByType.All.
                DataTable hosts = domain.GetAllExtendedHostsInfo(new DnPkHostInfoSearchOptions(new uint[] { 2 }, SearchByType.All, HostSearchType.Computers), 501);
                Assert.Equal(1, hosts.Rows.Count);
                Assert.Equal("LAPTOP-7", hosts.Rows[0]["HostName"]);
            }
        }
    }
}
