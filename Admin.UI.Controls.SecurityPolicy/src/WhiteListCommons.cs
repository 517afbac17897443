/*
 * Clipboard and naming helpers for custom groups in a white-list editor. Group data travels
 * through the clipboard as an XML string whose root element carries a group-type attribute.
 * IsPasteEnabled checks that string and checks each customGroup element's type with CanPasteGroup.
 * The two Read methods parse groups or members from the same kind of string and return an empty
 * list on a mismatch or an error. Deletion and cut prompts come from resource strings, and
 * PutAUniqueNameInGroup renames a group until its name matches no existing name.
 */
using System;
using System.Xml;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.Collections.Generic;

using Caltavex.Utils;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	public static class WhiteListCommons
	{
		public const string DEFAULT_GRUOP_NAME = "__DEFAULT_POLICY_NAME__QWE";
		private const string SUFFIX = "_1";
		private const string TAG_CUSTOM_GROUP = "customGroup";
	
		public static bool IsDefaultGroupName( string groupName )
		{
			// A null groupName throws rather than returning false.
			return groupName.Equals( DEFAULT_GRUOP_NAME );
		}

		public static bool VerifyUserForDeletion( ResourceManager resourceManager, string name, bool cut )
		{
			string msg;
			string title;

			if (cut)
			{
				msg = LocalizationUtils.GetString( resourceManager, "CutGroupValidation_Text", name );
				title = LocalizationUtils.GetString( resourceManager, "CutGroupValidation_Title" );
			}
			else
			{
				msg = LocalizationUtils.GetString( resourceManager, "DeleteGroupValidation_Text", name );
				title = LocalizationUtils.GetString( resourceManager, "DeleteGroupValidation_Title" );
			}

			// Returns true only when the user answers Yes. When cut is true the CutGroupValidation
			// strings are used, otherwise the DeleteGroupValidation ones; in both cases name is
			// passed into the message text.
			return ( MessageBox.Show( msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) == DialogResult.Yes );
		}

		public static bool IsPasteEnabled( string groupTypeAttr, string groupTypeAttrValue, CustomGroup.GroupTypes expectedGroupType )
		{
			IDataObject data = null;
			// A failure while reading the clipboard disables paste.
			try
			{
				data = Clipboard.GetDataObject();
			}
			catch
			{
				return false;
			}

			if (( data != null ) && ( !data.GetDataPresent( typeof( string ) ) ))
			{
				return false;
			}

			// Missing clipboard data, or data without a string format, disables paste.
			if (( data == null ) || ( !data.GetDataPresent( typeof( string ) ) ))
			{
				return false;
			}

			try
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver set, external resources referenced by the XML are not fetched
				// while loading.
				doc.XmlResolver = null;
				doc.LoadXml( (string)data.GetData( typeof( string ) ) );

				// A missing attribute, malformed XML or a group that cannot be parsed throws and
				// lands in the catch below, which also returns false.
				string groupTypeValue = doc.DocumentElement.Attributes[ groupTypeAttr ].Value;
				if (!groupTypeValue.Equals( groupTypeAttrValue ))
				{
					return false;
				}

				XmlNodeList nodes = doc.GetElementsByTagName( TAG_CUSTOM_GROUP );
				if (nodes.Count == 0)
				{
					return false;
				}

				// Paste is allowed only if every customGroup element, at any depth in the
				// document, passes CanPasteGroup.
				foreach (XmlElement nodeGroup in nodes)
				{
					CustomGroup group = new CustomGroup( nodeGroup );
					if (!CanPasteGroup( group.Type, expectedGroupType ))
					{
						return false;
					}
				}
			}
			catch
			{
				return false;
			}

			return true;
		}

		public static bool CanPasteGroup( CustomGroup.GroupTypes currentGroupType, CustomGroup.GroupTypes expectedGroupType )
		{
			// Besides an exact type match, Applications groups may go where Files groups are
			// expected, but not the reverse.
			return ( currentGroupType == expectedGroupType )
				|| ( ( currentGroupType == CustomGroup.GroupTypes.Applications ) && ( expectedGroupType == CustomGroup.GroupTypes.Files ) );
		}

		/// <summary>
		/// Reads CustomGroups from Clipboard, while verifying that all the groups are of the expected type.
		///		The method returns a list of CustomGroup objects that can be empty at most.
		/// </summary>
		/// <param name="groupTypeAttr">groupTypeAttr</param>
		/// <param name="groupTypeAttrValue">groupTypeAttrValue</param>
		public static List<CustomGroup> ReadGroupsFromClipboard( string groupTypeAttr, string groupTypeAttrValue )
        {
			List<CustomGroup> groups = new List<CustomGroup>();
            IDataObject data = Clipboard.GetDataObject();
            if ( ( data == null ) || !data.GetDataPresent( typeof( string ) ) )
            {
                return groups;
            }

			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml( (string)data.GetData( typeof( string ) ) );

				// Only the root attribute is compared here; this method does not check the types
				// of the individual groups.
				string groupTypeValue = doc.DocumentElement.Attributes[ groupTypeAttr ].Value;
				if (!groupTypeValue.Equals( groupTypeAttrValue ))
				{
					return groups;
				}

				XmlNodeList nodes = doc.GetElementsByTagName( TAG_CUSTOM_GROUP );
				if ( nodes.Count == 0 )
				{
					return groups;
				}

				foreach ( XmlElement nodeGroup in nodes )
				{
					groups.Add(new CustomGroup(nodeGroup));
				}
			}
			catch
			{
				// Groups parsed before the failure are dropped, so the caller gets either all
				// groups or none.
				groups.Clear();
			}

			return groups;
        }

		/// <summary>
		/// Reads Group Members from Clipboard. returns an empty list if the clipboard does not contain the correct information.
		/// </summary>
		/// <param name="groupType">groupType</param>
		/// <param name="isEditGroup">isEditGroup</param>
		public static List<CustomGroup.Member> ReadGroupMembersFromClipboard( out string groupType, out bool isEditGroup)
		{
			// Both out values are set first, so they are assigned on every return path. They can
			// keep values read before a later parse failure even though the list is then cleared.
			isEditGroup = false;
			groupType = string.Empty;

			List<CustomGroup.Member> members = new List<CustomGroup.Member>( 10 );
			IDataObject data = Clipboard.GetDataObject();
			if ( ( data == null ) || !data.GetDataPresent( typeof( string ) ) )
			{
				return members;
			}

			string dataAsString = data.GetData( typeof( String ) ) as String;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml( dataAsString );

				// isEditGroup is true only when the root's Type attribute equals "EditGroup"
				// exactly.
				isEditGroup = ( "EditGroup".Equals( XmlUtils.GetAttributeValue( doc.DocumentElement, "Type", true ) ) );
				groupType = XmlUtils.GetAttributeValue( doc.DocumentElement, "GroupType", true );

				// GetElementsByTagName finds member elements at any depth below the root, not only
				// its direct children.
				XmlNodeList nodes = doc.DocumentElement.GetElementsByTagName( "member" );
				if(nodes.Count == 0)
				{
					return members;
				}
				foreach ( XmlElement node in nodes )
				{
					members.Add( new CustomGroup.Member( node ) );
				}
			}
			catch ( Exception )
			{
				members.Clear();
			}
	
			return members;
		}

		[Throws( typeof( ArgumentException ), "group or existingGroupsNames are null" )]
		public static void PutAUniqueNameInGroup( CustomGroup group, ICollection<string> existingGroupsNames )
		{
			ArgumentGuard.NotNull( group, "group" );
			while ( !_IsUniqueGroupName( group.Name, existingGroupsNames ) )
			{
				// The suffix stacks on each clash: "Web" with existing names "Web" and "Web_1"
				// becomes "Web_1_1". A null existingGroupsNames throws from _IsUniqueGroupName on
				// the first check.
				group.Name += SUFFIX;
			}
		}

		[Throws( typeof( ArgumentException ), "groupName or existingGroupsNames are null" )]
		private static bool _IsUniqueGroupName( string groupName, IEnumerable<string> existingGroupsNames )
		{
			ArgumentGuard.NotNull( groupName, "groupName" );
			ArgumentGuard.NotNull( existingGroupsNames, "existingGroupsNames" );

			foreach ( string existingGroupName in existingGroupsNames )
			{
				// String.Equals compares ordinally and is case-sensitive, so "web" and "Web" count
				// as different names.
				if ( groupName.Equals( existingGroupName ) )
				{
					return false;
				}
			}
			return true;
		}
	}

}
