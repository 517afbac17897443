using System;
using System.Reflection;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Common.Policy;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// A console's login to the management server, with the accounts of the Windows logon
    /// stand-in and the roles of a new server's configuration.
    /// </summary>
    public class ManagementServerLoginTests
    {
        [Fact]
        public void LogsInAnAdministratorWithHisPasswordOnly()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    IManagementServer server = new ManagementServer();
                    PrivilegedPrincipal principal = (PrivilegedPrincipal)server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1");
                    AppDomain.CurrentDomain.SetData("name", principal.Identity.Name);
                    AppDomain.CurrentDomain.SetData("canWritePolicies", principal.AccessRights.HasRights("policies", AccessRights.Rights.Write));
                    AppDomain.CurrentDomain.SetData("wrongPassword", LoginError_(server, "administrator", "caltavex1!"));
                    // reviewer is in no role's group (only BUILTIN\Users).
                    AppDomain.CurrentDomain.SetData("noRole", LoginError_(server, "reviewer", "Reviewer1!"));
                });
                Assert.Equal(Environment.MachineName + "\\administrator", host["name"]);
                Assert.True((bool)host["canWritePolicies"]);
                Assert.Equal(Errors.UserNotAuthenticated, host["wrongPassword"]);
                Assert.Equal(Errors.FILE_LOGIN_ACCESS_DENIED, host["noRole"]);
            }
        }

        /// <summary>
        /// The global policy the console's editor edits (the settings policy, for computers and
        /// users) is committed through the policy manager a logged-in console gets; only the
        /// server's own global policy is held to machines.
        /// </summary>
        [Fact]
        public void CommitsTheGlobalPolicyTheConsoleEdits()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    IManagementServer server = new ManagementServer();
                    PrivilegedPrincipal principal = (PrivilegedPrincipal)server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1");
                    KeepAliveSponsor sponsor;
                    IPolicyManager manager = (IPolicyManager)server.GetPolicyManager(principal.Identity, out sponsor).Unwrap();
                    DlpPolicy global = manager.GetReservedPolicy(ReservedPolicyIds.ReservedIds.Global);
                    global.Description = "Edited";
                    manager.CommitReservedPolicy(global);
                    AppDomain.CurrentDomain.SetData("description", manager.GetReservedPolicy(ReservedPolicyIds.ReservedIds.Global).Description);
                });
                Assert.Equal("Edited", host["description"]);
            }
        }

        /// <summary>
        /// The console's Change Role asks the server the roles of the logged-in user: refused while
        /// roles are not restricted to domain partitions (as on a new server), his one role once
        /// the administration's User Management turns that on.
        /// </summary>
        [Fact]
        public void ChangeRoleFindsTheUsersRolesOnlyWithRolesRestrictedToPartitions()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                CrossAppDomainDelegate roles = () =>
                {
                    IManagementServer server = new ManagementServer();
                    PrivilegedPrincipal principal = (PrivilegedPrincipal)server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1");
                    try
                    {
                        AppDomain.CurrentDomain.SetData("roles", server.GetAssociatedRoles(principal.Identity));
                    }
                    catch (SOperationAbortedException e)
                    {
                        AppDomain.CurrentDomain.SetData("roles", e.Error);
                    }
                };
                host.Run(roles);
                Assert.Equal(Errors.FILE_ERROR_SERVER_NOT_COMPARTMENTALIZED, host["roles"]);

                ServerDB.Open("UPDATE serverconfig SET value = 'True' WHERE name = 'useCompartmentalizationBoolean'").Dispose();
                host.Run(roles);
                Assert.Single((string[])host["roles"]);
            }
        }

        /// <summary>
        /// A cluster nodes update gives the domain manager of each logged-in console a new client
        /// notifier, past a console logged in before it that has not asked for its domain manager,
        /// also before any console has asked for a policy manager.
        /// </summary>
        [Fact]
        public void ClusterNodesUpdateRenewsTheClientNotifierPastAConsoleWithoutADomainManager()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    IManagementServer server = new ManagementServer();
                    // A console that asks for nothing, then one that asks for its domain manager.
                    server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1");
                    PrivilegedPrincipal principal = (PrivilegedPrincipal)server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1");
                    KeepAliveSponsor sponsor;
                    DomainManagerProxy proxy = (DomainManagerProxy)server.GetDomainManager(principal.Identity, out sponsor).Unwrap();
                    DomainManagerServer domainManager = (DomainManagerServer)typeof(DomainManagerProxy).GetField("domainManger_", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
                    IClientNotification notifier = domainManager.ClientNotifier;
                    IMessageBroadcasterServer broadcaster = (IMessageBroadcasterServer)ServerRemotingUtils.GetLocalServicePublisher(new Tracer(new NullTraceWriter())).MessageBroadcaster.Unwrap();
                    // The broadcaster hands the message to the server's handler before it returns.
                    broadcaster.Broadcast("test", BroadcastMessages.CLUSTER_NODES_UPDATED, null);
                    AppDomain.CurrentDomain.SetData("renewed", domainManager.ClientNotifier != notifier);
                });
                Assert.True((bool)host["renewed"]);
            }
        }

        private static Errors LoginError_(IManagementServer server, string user, string password)
        {
            SOperationAbortedException e = Assert.Throws<SOperationAbortedException>(
                () => server.Login(Environment.MachineName, user, password, "console", "en-US", "http://127.0.0.1"));
            return e.Error;
        }
    }
}
