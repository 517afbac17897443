using System;
using System.Collections;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Common.Mail;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.PasswordChecker;
using Caltavex.Utils.Remoting;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The administration settings' Apply on a new server, as the console does it: the event
    /// actions go through SetEventActions while the console's copy of the server configuration
    /// (taken before) is committed with its edited roles and no single-role group.
    /// </summary>
    public class SettingsManagerTests
    {
        [Fact]
        public void ApplyStoresTheRolesAndKeepsTheNewEventActions()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    // As the console: a domain manager, then the settings manager.
                    ISettingsManager settings = SettingsManager_(true);
                    IConfiguration config = settings.ServerConfig;
                    AppDomain.CurrentDomain.SetData("cultures", config["availableCultures"]);
                    AppDomain.CurrentDomain.SetData("shortPassword", settings.GetServerPasswordChecker().CheckPassword("abc12"));

                    settings.SetEventActions(new EventActionManager("<eventActionManager><eventActions><eventAction id=\"0\" name=\"Log\" type=\"EventLog\" details=\"\"/></eventActions><serverEvents/></eventActionManager>", new MailManager("")));
                    string roles = ((RoleManager)config["userRoleManager"]).ToString().Replace("S-1-5-32-544", "S-1-5-32-545");
                    config.AcquireModificationLock();
                    config["userRoleManager"] = new RoleManager(roles);
                    config.ReleaseModificationLock();
                    IDictionary errors = settings.Commit(config, false);

                    AppDomain.CurrentDomain.SetData("errors", errors.Count);
                    AppDomain.CurrentDomain.SetData("roles", settings.ServerConfig["userRoleManagerXml"].Equals(roles));
                    AppDomain.CurrentDomain.SetData("actions", settings.EventActionManager.EventActions.Count);
                });
                Assert.Equal("en-US:English", host["cultures"]);
                Assert.False((bool)host["shortPassword"]);
                Assert.Equal(0, host["errors"]);
                Assert.True((bool)host["roles"]);
                Assert.Equal(1, host["actions"]);
            }
        }

        [Fact]
        public void ApplyReachesAConsoleWithoutADomainManager()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    ISettingsManager settings = SettingsManager_(false);
                    IConfiguration config = settings.ServerConfig;
                    config.AcquireModificationLock();
                    config["domainGridRowsLimit"] = 400;
                    config.ReleaseModificationLock();
                    AppDomain.CurrentDomain.SetData("errors", settings.Commit(config, false).Count);
                });
                Assert.Equal(0, host["errors"]);
            }
        }

        /// <summary>
        /// Define Domain Partitions, then Apply: a partition the console's copy of the
        /// configuration gains (as the dialog makes it) is stored in the server's configuration
        /// table, and the settings of a new login read it with its containers.
        /// </summary>
        [Fact]
        public void CommittedPartitionsAreReadByANewLogin()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    ISettingsManager settings = SettingsManager_(false);
                    IConfiguration config = settings.ServerConfig;
                    DomainPartitionsManager partitions = new DomainPartitionsManager(((DomainPartitionsManager)config["domainPartitionsManager"]).ToString());
                    string guid = partitions.AddDomainPartition("Sales team");
                    partitions.ResetContainers(guid, new uint[] { 2 }, new uint[] { 1 });
                    config.AcquireModificationLock();
                    config["domainPartitionsManager"] = partitions;
                    config.ReleaseModificationLock();
                    AppDomain.CurrentDomain.SetData("errors", settings.Commit(config, false).Count);

                    partitions = (DomainPartitionsManager)SettingsManager_(false).ServerConfig["domainPartitionsManager"];
                    AppDomain.CurrentDomain.SetData("name", partitions.GetDomainPartitionProperty(guid, "name"));
                    AppDomain.CurrentDomain.SetData("containers", partitions.AllowedContainers(guid).ToArray());
                });
                Assert.Equal(0, host["errors"]);
                Assert.Equal("Sales team", host["name"]);
                Assert.Equal(new uint[] { 2 }, host["containers"]);
                using (IDBManagerFactory factory = ServerDB.Open())
                {
                    DBManager db = factory.AcquireConnectedDBManager();
                    Assert.Contains("Sales team", (string)db.Execute("SELECT value FROM serverconfig WHERE name = 'domainPartitionsManagerXml'").Rows[0][0]);
                    factory.ReleaseDBManager(db);
                }
            }
        }

        /// <summary>
        /// File, Change Role on a compartmentalized server: the administrator's roles (those of his
        /// Windows groups), and the chosen one's rights, which keep a log reviewer from the
        /// administration. The policy permission follows the merge option; turning content inspection
        /// off reloads no translator.
        /// </summary>
        [Fact]
        public void ChangeRoleGivesTheChosenRolesRights()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    ISettingsManager settings = SettingsManager_(false);
                    IConfiguration config = settings.ServerConfig;
                    config.AcquireModificationLock();
                    config["useCompartmentalizationBoolean"] = true;
                    config["publishPolicyMergeEnabled"] = true;
                    config["userRoleManager"] = new RoleManager(((RoleManager)config["userRoleManager"]).ToString()
                        .Replace("\"Log Reviewers\" sid=\"\"", "\"Log Reviewers\" sid=\"S-1-5-32-545\""));
                    config.ReleaseModificationLock();
                    settings.Commit(config, false);
                    settings.ReloadContentInspectionCookieToUrlTranslator("");

                    settings = SettingsManager_(false, "Super Administrators");
                    AppDomain.CurrentDomain.SetData("permission", settings.PolicyPermissionEnabled);
                    AppDomain.CurrentDomain.SetData("roles", string.Join(",", settings.GetAssociatedRoles()));
                    AppDomain.CurrentDomain.SetData("role", ((PrivilegedPrincipal)settings.ChangeRole("Log Reviewers")).RoleName);
                    try
                    {
                        settings.Commit(config, false);
                    }
                    catch (SOperationAbortedException e)
                    {
                        AppDomain.CurrentDomain.SetData("refused", e.Error.ToString());
                    }
                });
                Assert.True((bool)host["permission"]);
                Assert.Equal("Super Administrators,Log Reviewers", host["roles"]);
                Assert.Equal("Log Reviewers", host["role"]);
                Assert.Equal("INSUFFICIENT_ACCESS_RIGHTS", host["refused"]);
            }
        }

        /// <summary>
        /// The role properties' group picker on a server in no directory: the groups are searched
        /// within a synchronization the provider begins, so what fails is its opening of the
        /// directory, not a search outside a synchronization.
        /// </summary>
        [Fact]
        public void DomainGroupsAreSearchedWithinASynchronization()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    try
                    {
                        SettingsManager_(false).GetAllDomainWindowsGroups();
                    }
                    catch (Exception e)
                    {
                        AppDomain.CurrentDomain.SetData("trace", e.ToString());
                    }
                });
                Assert.DoesNotContain("BeginSynchronization was not called", (string)host["trace"]);
                Assert.Contains("ActiveDirectoryProvider.BeginSynchronization", (string)host["trace"]);
            }
        }

        /// <summary>
        /// The settings manager of the administrator logged in on a new server (in the role given, when
        /// he holds several), after his domain manager when asked to.
        /// </summary>
        private static ISettingsManager SettingsManager_(bool withDomainManager, string role = "")
        {
            IManagementServer server = new ManagementServer();
            PrivilegedPrincipal principal = (PrivilegedPrincipal)server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1", role);
            KeepAliveSponsor sponsor;
            if (withDomainManager)
            {
                server.GetDomainManager(principal.Identity, out sponsor);
            }
            return (ISettingsManager)server.GetSettingsManager(principal.Identity, out sponsor).Unwrap();
        }
    }
}
