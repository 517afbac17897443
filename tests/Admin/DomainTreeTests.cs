using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Xunit;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// The organization tree of the console is built from the directory objects the server lists
    /// in pre-order: an object deeper than the one before it is its child.
    /// </summary>
    public class DomainTreeTests
    {
        [Fact]
        public void TreeFollowsTheDepthOfTheDistinguishedNames()
        {
            DirectoryObject[] organization =
            {
                Object_(DirectoryObject.ObjectType.Root, 1, "corp", "DC=corp,DC=local"),
                Object_(DirectoryObject.ObjectType.OrganizationalUnit, 2, "Sales", "OU=Sales,DC=corp,DC=local"),
                Object_(DirectoryObject.ObjectType.OrganizationalUnit, 3, "East", "OU=East,OU=Sales,DC=corp,DC=local"),
                Object_(DirectoryObject.ObjectType.OrganizationalUnit, 4, "HR", "OU=HR,DC=corp,DC=local"),
            };
            IDomainManager manager = (IDomainManager)new DomainManager_(organization).GetTransparentProxy();
            using (DomainTree tree = new DomainTree())
            {
                tree.Filter = DirectoryObject.ObjectType.Root | DirectoryObject.ObjectType.OrganizationalUnit;
                tree.DomainLogic = new DomainTreeLogic(manager, false);
                tree.Init();

                Assert.Equal(5, tree.Count);
                Assert.Single(tree.Root.Nodes);
                Assert.Equal(2, tree.Root.Nodes[0].Nodes.Count);
                Assert.True(tree.SelectByPath(3));
                Assert.Equal("OU=East,OU=Sales,DC=corp,DC=local", tree.SelectedNode.DistinguishedName);
            }
        }

        private static DirectoryObject Object_(DirectoryObject.ObjectType type, uint id, string name, string dn)
        {
            DirectoryObject obj = DirectoryObject.ExistingObject(type, id);
            obj.Name = name;
            obj.DistinguishedName = dn;
            return obj;
        }

        /// <summary>A directory that only lists its organization.</summary>
        internal class DomainManager_ : RealProxy
        {
            private readonly DirectoryObject[] organization_;

            public DomainManager_(DirectoryObject[] organization) : base(typeof(IDomainManager))
            {
                organization_ = organization;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName != "GetOrganizationHierarchy")
                {
                    throw new NotSupportedException(call.MethodName);
                }
                return new ReturnMessage(organization_, new object[] { call.Args[0], new uint[0] }, 2, call.LogicalCallContext, call);
            }
        }
    }
}
