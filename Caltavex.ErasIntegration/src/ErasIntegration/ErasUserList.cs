using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Xml;

namespace Caltavex.ErasIntegration
{    
    /// <summary>
    /// represents ERAS common user list XML.  
    /// </summary>
    public class ErasUserList
    {
        /// <summary>
        /// represents one user entry in the user list of a TPM profile.
        /// </summary>
        public class User
        {
            #region Publics
            /// <summary>
            /// returns the user name from the underlying xml
            /// </summary>
            /// <remarks>
            /// return string.Empty in case this information is not supplied from the 
            /// underlying xml
            /// </remarks>
            public string Name
            {
                get { return rootNode_.GetElementValue(XML.NAME_TAG, true); }
                set { rootNode_.GetChildElement(XML.NAME_TAG, true).InnerText = value; }
            }

            /// <summary>
            /// returns whether the user is an 'Owner' from the underlying xml
            /// </summary>
            public bool Owner
            {
                get { return Convert.ToBoolean(rootNode_.GetElementValue(XML.OWNER_TAG, true)); }

                set { rootNode_.GetChildElement(XML.OWNER_TAG, true).InnerText = value.ToString(); }
            }
            #endregion

            #region Internal (Constructor)

            internal User(XmlElement userNode)
            {
                // The check uses User's own ROOT_TAG "user", which matches the USER_TAG used by
                // the list.
                if (userNode.Name != XML.ROOT_TAG)
                    throw new ArgumentException("input XML Node is not an Eras user XML");

                rootNode_ = userNode;
            }
            #endregion

            #region Privates
            private static class XML
            {
                public const string ROOT_TAG /**/ = "user";
                public const string NAME_TAG          = "name";
                public const string OWNER_TAG/**/     = "owner";
            }

            private readonly XmlElement rootNode_;
            #endregion
        }

        #region Publics

        /// <summary>
        /// this constructor is to be called when trying to build a new user list using an existing xml fragment.  
        /// </summary>
        /// <remarks>
        /// The xml fragment has to comply with user list specification and start with the
        /// 'userlist' tag.
        /// </remarks>
        /// <param name="userListNode">an existing user list xml.</param>
        public ErasUserList(XmlElement userListNode)
        {
            // A null element throws NullReferenceException here, not ArgumentNullException.
            if (userListNode.Name != XML.ROOT_TAG)
                throw new ArgumentException("input XML Node is not an Eras User List XML");

            root_ = userListNode;
        }


        /// <summary>
        /// Adds a user (account) to an existing ErasProfile
        /// </summary>
        /// <returns>stub for the newly added user to the underlying ERAS
        /// data.</returns>
        internal User AddUser()
        {
            // The element is created through root_'s owner document, so it can be appended to
            // root_.
            XmlElement newUserNode = root_.OwnerDocument.CreateElement(XML.USER_TAG);
            root_.AppendChild(newUserNode);
            // The User wraps the live element, so setting Name or Owner edits the shared document.
            return new User(newUserNode);
        }

        public ICollection<User> GetUsers()
        {
            List<User> userList = new List<User>();

            // Only direct "user" children of this list are returned.
            foreach (XmlNode uNode in root_.SelectNodes(XML.USER_TAG))
            {
                userList.Add(new User((XmlElement)uNode));
            }

            return userList;
        }

        /// <summary>
        /// returns the eras profile represented as xml.
        /// </summary>
        /// <remarks>
        /// this method returns the eras profile as xml according to ERAS XML specification.
        /// the value obtained by the invocation of this method can be used to build new ErasUserList
        /// </remarks>
        public override string ToString()
        {
            // Only the "userlist" subtree is serialized, not the whole document that owns it.
            return XmlUtils.ToString(root_, true);
        }

        #endregion
        #region Privates
        internal static class XML
        {
            public const string ROOT_TAG      /**/ = "userlist";
            public const string USER_TAG      /**/ = "user";
        }

        readonly XmlElement root_;

        #endregion
    }
}
