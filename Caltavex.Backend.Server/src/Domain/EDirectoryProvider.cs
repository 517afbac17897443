/*
 * Reads an eDirectory tree over LDAP and turns its search results into DirectoryObject instances
 * for organizations, OUs, groups, users and computers. Init must run first, because it builds the
 * LDAP path, the bind credentials and the Windows impersonator that every later call relies on.
 * BeginSynchronization caches the root entry in root_, and the GetAll* enumerators read from it
 * through Search_ until EndSynchronization releases it. GetGroupsMemberships does not use the
 * cached root; it binds its own root for each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;

namespace Caltavex.Backend.Server.Domain
{
	/// <summary>
	/// Implements the edirectory provider
	/// </summary>
	public class EDirectoryProvider : IDirectoryProvider
	{
		#region Private Consts

		/// <summary>
		/// The value read from the "GUID" attribute is used in two ways: as the object's Guid, and,
		/// through GetSid_, as its escaped hex identifier.
		/// </summary>
		private static readonly string[] CONTAINER_SEARCH_PROPERTIES = new string[] { "adspath", "GUID" };
		private static readonly string[] GROUP_SEARCH_PROPERTIES = new string[] { "adspath", "Description", "GUID" };
		private static readonly string[] USER_SEARCH_PROPERTIES = new string[] { "adspath", "GUID" };
		private static readonly string[] COMPUTER_SEARCH_PROPERTIES = new string[] { "adspath", "wMNetworkAddress", "GUID" };

		private const string DOMAIN_SEARCH_FILTER = "(objectClass=Organization)";
		private const string OU_SEARCH_FILTER = "(objectClass=organizationalUnit)";
		private const string GROUP_SEARCH_FILTER = "(objectClass=Group)";
		private const string USER_SEARCH_FILTER = "(objectClass=inetOrgPerson)";
		private const string COMPUTER_SEARCH_FILTER = "(objectClass=Workstation)";

		#endregion

		#region Init

		public void Init(DirectoryProviderConfig config)
		{
			tracer_ = config.Tracer;

			string winUser = config.WinUser;
			string winDomain = config.WinDomain;
			string winPassword = config.WinPassword;

			this.user_ = config.EDirUser;
			this.password_ = config.EDirPassword;
			
			// Construct the LDAP path
			this.baseDn_ = (config.BaseDn != null && config.BaseDn.Length > 0) ?
							   string.Format("LDAP://{0}/{1}", config.Server, config.BaseDn) :
							   string.Format("LDAP://{0}", config.Server);

			this.isSecured_ = config.IsSecured;
			this.queryTimeLimit_ = config.QueryTimeLimit;

			tracer_.Info("Creating eDirectory Provider with windows credentials {0}@{1}, and eDirectory user: {2}",
				winUser, winDomain, user_);

			// Create the impersonator
			impersonator_ = new WindowsUserImpersonator(winUser, winDomain, winPassword, tracer_);

			tracer_.Info("Initialized Edirectory provider with : " +
				"\r\nwinUser=" + winUser +
				"\r\nwinDomain=" + winDomain +
				"\r\nEDirUser=" + user_ +
				"\r\nLDAP://{Server}/{BaseDN}=" + baseDn_);
		}

		public void Validate()
		{
			// The using block disposes the impersonator when the check ends, whether it succeeds
			// or throws.
			using (impersonator_)
			{
				impersonator_.Impersonate();

				try
				{
					// Use a using block to make sure that the DirectoryEntry is disposed
					using (DirectoryEntry root = GetRoot_())
					{
						// Force the object to connect to the directory server
						// Use root to avoid a compiler warning
						string name = root.Name;
						root.RefreshCache();
					}
				}
				catch (COMException ex)
				{
					tracer_.Error(ex, "Could not connect to eDirectory server");

					// Convert the COM exception to a standard exception
					throw new SOperationAbortedException(ex, Errors.ConnectionError);
				}
			}
		}

		#endregion

		#region IDirectoryProvider methods

		/// <summary>
		/// Creates the root under impersonation and stores it in root_ for Search_. It must be
		/// called before any GetAll* enumeration, or the search throws InvalidOperationException.
		/// </summary>
		public bool BeginSynchronization(bool tryIncremental, XmlElement config)
		{
			using (impersonator_)
			{
				impersonator_.Impersonate();

				this.root_ = GetRoot_();
			}

			return /* Never fallback to full scan */ false;
		}

		/// <summary>
		/// Begins the synchronization as above and gives the eDirectory server it reads (the host
		/// of the LDAP path).
		/// </summary>
		public bool BeginSynchronization(bool tryIncremental, XmlElement config, out string dcName)
		{
			bool incremental = BeginSynchronization(tryIncremental, config);
			dcName = baseDn_.Substring("LDAP://".Length).Split('/')[0];
			return incremental;
		}

		/// <summary>
		/// Nulls root_ after disposing it, so any later Search_ call fails until
		/// BeginSynchronization runs again.
		/// </summary>
		public void EndSynchronization(XmlElement config)
		{
			if (this.root_ != null)
			{
				root_.Dispose();
				root_ = null;
			}
		}

		/// <summary>
		/// This is an iterator, so impersonation starts only when the caller begins enumerating.
		/// The finally block runs when enumeration ends or the enumerator is disposed. All OUs are
		/// yielded before any organization.
		/// </summary>
		public IEnumerable<DirectoryObject> GetAllDomainsAndOUs()
		{
			tracer_.Debug(">>> Getting all Domains and OUs");

			try
			{
				impersonator_.Impersonate();

				// Both searches are lazy, so creating them here runs no query. Each runs only when
				// its foreach below starts.
				IEnumerable<DirectoryObject> ous = Search_(OU_SEARCH_FILTER, CONTAINER_SEARCH_PROPERTIES, OUFromResult_);
				IEnumerable<DirectoryObject> domains = Search_(DOMAIN_SEARCH_FILTER, CONTAINER_SEARCH_PROPERTIES, DomainFromResult_);

				foreach (DirectoryObject ou in ous)
				{
					yield return ou;
				}

				foreach (DirectoryObject domain in domains)
				{
					yield return domain;
				}
			}
			finally
			{
				impersonator_.Dispose();
				tracer_.Debug("<<< Got all Domains and OUs");
			}
		}

		public IEnumerable<DirectoryObject> GetAllGroups()
		{
			tracer_.Debug(">>> Getting all Groups");

			try
			{
				impersonator_.Impersonate();
				// Search_ is lazy, so results are yielded here to keep the impersonation in place
				// while the caller enumerates; the finally block runs once enumeration ends.
				foreach (DirectoryObject group in Search_(GROUP_SEARCH_FILTER, GROUP_SEARCH_PROPERTIES, GroupFromResult_))
					yield return group;
			}
			finally
			{
				impersonator_.Dispose();
				tracer_.Debug("<<< Got all Groups");
			}
		}

		public IEnumerable<DirectoryObject> GetAllUsers()
		{
			tracer_.Debug(">>> Getting all Users");

			try
			{
				impersonator_.Impersonate();
				foreach (DirectoryObject user in Search_(USER_SEARCH_FILTER, USER_SEARCH_PROPERTIES, UserFromResult_))
					yield return user;
			}
			finally
			{
				impersonator_.Dispose();
				tracer_.Debug("<<< Got all Users");
			}
		}

		public IEnumerable<DirectoryObject> GetAllComputers()
		{
			tracer_.Debug(">>> Getting all Comptuers");

			try
			{
				impersonator_.Impersonate();
				foreach (DirectoryObject computer in Search_(COMPUTER_SEARCH_FILTER, COMPUTER_SEARCH_PROPERTIES, ComputerFromResult_))
					yield return computer;
			}
			finally
			{
				impersonator_.Dispose();
				tracer_.Debug("<<< Got all Comptuers");
			}
		}

		/// <summary>
		/// A null return, rather than an exception, is what DomainObjectResolverBase treats as a
		/// failed lookup; it then falls back to cached groups.
		/// </summary>
		public string[] GetGroupsMemberships(string dn)
		{
			string[] groups;

			tracer_.Debug(">>> Getting groups memberships for {0}", dn);

			try
			{
				impersonator_.Impersonate();

				// Build the LDAP filter for directory search
				string filter = string.Format("(&(objectClass=Group)(member={0}))", GetPartialDn_(dn));

				using (DirectoryEntry root = GetRoot_())
				{

					using (DirectorySearcher searcher = new DirectorySearcher(root, filter,
						new string[] { "GUID" }, SearchScope.Subtree))
					{
						// Apply time limit
						if (queryTimeLimit_ != TimeSpan.Zero)
							searcher.ClientTimeout = queryTimeLimit_;

						using (SearchResultCollection results = searcher.FindAll())
						{
							// Return user groups
							tracer_.Debug("Found {0} groups", results.Count);

							// The array has one slot per result. A result whose identifier fails
							// to convert keeps null in its slot, and the other slots are still
							// filled.
							groups = new string[results.Count];
							int i = 0;
							foreach (SearchResult result in results)
							{
								try
								{
									groups[i] = GetSid_(result);
								}
								catch (Exception ex)
								{
									tracer_.Error(ex, "Error extracting sid from {0}", result.Path);
								}
								++i;
							}

							return groups;
						}
					}
				}
			}
			catch (Exception ex)
			{
				tracer_.Warning(ex, "Could not determine group memberships for {0}", dn);
				return null;
			}
			finally
			{
				impersonator_.Dispose();
				tracer_.Debug("<<< Got groups memberships for {0}", dn);
			}
		}

		public bool AuthenticateUser(string userId, string password, out string username)
		{
			username = userId;
			return false;
		}

		public string GetUsername(string userId)
		{
			return userId;
		}

		public string GetMachineGuid(string machineName)
		{
			return string.Empty;
		}

		public int PageSize
		{
			get
			{
				return -1;
			}
			set
			{
				// Do nothing
			}
		}

		#endregion

		#region Private Methods

		#region Creating DirectoryObjects

		/// <summary>
		/// A missing GUID makes GetByteArrayProperty_ return null, and new Guid then throws.
		/// Search_ logs that exception and skips the result. The same holds for every *FromResult_
		/// method.
		/// </summary>
		private static DirectoryObject OUFromResult_(SearchResult result)
		{
			return DirectoryObject.OU(
				EscapeSlash_(LdapUtils.ExtractDn(result.Path)),
				new Guid(GetByteArrayProperty_(result, "GUID"))
			);
		}

		private static DirectoryObject DomainFromResult_(SearchResult result)
		{
			return DirectoryObject.Domain(
				LdapUtils.ExtractDn(result.Path),
				new Guid(GetByteArrayProperty_(result, "GUID"))
			);
		}

		private static DirectoryObject GroupFromResult_(SearchResult result)
		{
			// A group without a Description attribute gets an empty description instead of null.
			string description = result.Properties.Contains("Description") ? result.Properties["Description"][0] as string : string.Empty;
			string dn = EscapeSlash_(LdapUtils.ExtractDn(result.Path));

			return DirectoryObject.Group(
				LdapUtils.ExtractTypeLessName(dn),
				new Guid(GetByteArrayProperty_(result, "GUID")),
				dn,
				GetSid_(result),
				description
			);
		}

		private static DirectoryObject UserFromResult_(SearchResult result)
		{
			string dn = EscapeSlash_(LdapUtils.ExtractDn(result.Path));
			// The type-less name fills three of the user's fields.
			string name = LdapUtils.ExtractTypeLessName(dn);

			return DirectoryObject.User(
				name,
				new Guid(GetByteArrayProperty_(result, "GUID")),
				dn,
				name,
				GetSid_(result),
				name
			);
		}

		private static DirectoryObject ComputerFromResult_(SearchResult result)
		{
			string dn = EscapeSlash_(LdapUtils.ExtractDn(result.Path));
			string name = LdapUtils.ExtractTypeLessName(dn);
			// A computer without wMNetworkAddress uses its type-less name as the DNS name.
			string dnsName = result.Properties.Contains("wMNetworkAddress") ? result.Properties["wMNetworkAddress"][0] as string : name;

			return DirectoryObject.Computer(
				name,
				new Guid(GetByteArrayProperty_(result, "GUID")),
				dn,
				dnsName
			);
		}

		/// <summary>
		/// Backslashes are doubled before display formatting, so "a\b" becomes "a\\b".
		/// </summary>
		private static string EscapeSlash_(string val)
		{
			return LdapUtils.FormatForDisplay(val.Replace("\\", "\\\\"));
		}

		#endregion

		/// <summary>
		/// Returns null when the attribute is absent. An object built from such a result carries a
		/// null identifier.
		/// </summary>
		private static string GetSid_(SearchResult result)
		{
			if (!result.Properties.Contains("GUID"))
				return null;

			return ConvertSidToString_(result.Properties["GUID"][0] as byte[]);
		}

		private static byte[] GetByteArrayProperty_(SearchResult result, string propertyName)
		{
			if (!result.Properties.Contains(propertyName))
				return null;

			return result.Properties[propertyName][0] as byte[];
		}

		/// <summary>
		/// Each byte becomes a backslash and two uppercase hex digits, so {0x0A, 0xFF} gives
		/// "\0A\FF". That is exactly three characters per byte, which matches the StringBuilder
		/// capacity.
		/// </summary>
		private static string ConvertSidToString_(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder(bytes.Length * 3);

			for (int i = 0; i < bytes.Length; i++)
			{
				sb.AppendFormat(@"\{0}", bytes[i].ToString("X2"));
			}

			return sb.ToString();
		}

		/// <summary>Returns the part of a member DN that starts at its first CN component</summary>
		/// <param name="fullDn">The full DN of the member</param>
		/// <returns>The DN from the first "cn=" onwards</returns>
		private static string GetPartialDn_(string fullDn)
		{
			// The index comes from a lowercased copy, so "CN=" matches as well. The substring is
			// then cut from the original string, so its casing is kept.
			int start = fullDn.ToLower().IndexOf("cn=");
			return fullDn.Substring(start, fullDn.Length - start);
		}

		/// <summary>
		/// Searches for objects in eDirectory
		/// </summary>
		/// <param name="filter">A filter in eDirectory format</param>
		/// <param name="properties">An array of strings representing properties</param>
		/// <param name="dlg">A delegate that constructs a directory object given a search result</param>
		private IEnumerable<DirectoryObject> Search_(string filter, string[] properties, CreateDirectoryObjectDelegate dlg)
		{
			if (root_ == null)
				throw new InvalidOperationException("BeginSynchronization was not called!");

			using (DirectorySearcher searcher = new DirectorySearcher(root_, filter, properties, SearchScope.Subtree))
			{
				// Turning off result caching avoids holding a whole large tree in memory while
				// results are streamed to the caller.
				searcher.CacheResults = false;

				// Apply time limit
				if (queryTimeLimit_ != TimeSpan.Zero)
					searcher.ClientTimeout = queryTimeLimit_;

				using (SearchResultCollection results = searcher.FindAll())
				{
					foreach (SearchResult result in results)
					{
						DirectoryObject dirObj = null;

						try
						{
							// If the delegate throws, the error is logged and that single result
							// is skipped. A null from the delegate is also skipped, so one bad
							// entry never stops the enumeration.
							dirObj = dlg(result);
						}
						catch (Exception ex)
						{
							tracer_.Error(ex, "Error creating object from {0}", result.Path);
						}

						if (dirObj != null)
							yield return dirObj;
					}
				}
			}
		}

		/// <summary>
		/// Each call returns a new DirectoryEntry, and the caller owns it. Validate and
		/// GetGroupsMemberships dispose theirs at once, while root_ is kept until
		/// EndSynchronization. Secured mode binds with encryption; otherwise the bind is a server
		/// bind.
		/// </summary>
		private DirectoryEntry GetRoot_()
		{
			if (isSecured_)
			{
				return new DirectoryEntry(baseDn_,
					user_,
					password_,
					AuthenticationTypes.Encryption | AuthenticationTypes.FastBind);
			}

			return new DirectoryEntry(baseDn_,
				user_,
				password_,
				AuthenticationTypes.FastBind | AuthenticationTypes.ServerBind);
		}

		#endregion

		#region Private Data Members

		/// <summary>
		/// Whether to use SSL while communicating with the eDirectory server
		/// </summary>
		private bool isSecured_;

		/// <summary>
		/// For impersonating the ADSI calls
		/// </summary>
		private WindowsUserImpersonator impersonator_;

		/// <summary>
		/// A shared tracer
		/// </summary>
		private Tracer tracer_;

		/// <summary>
		/// Cached root of eDirectory tree
		/// </summary>
		private DirectoryEntry root_;

		/// <summary>
		/// Cached, pre-constructed root DN
		/// </summary>
		private string baseDn_;

		/// <summary>
		/// eDirectory user name
		/// </summary>
		private string user_;

		/// <summary>
		/// eDirectory password
		/// </summary>
		private string password_;

		/// <summary>
		/// Describes the duration search queries are allowed to take
		/// </summary>
		private TimeSpan queryTimeLimit_;
		#endregion

		/// <summary>
		/// The shape shared by the *FromResult_ builders, so that Search_ can run any object type
		/// with one loop.
		/// </summary>
		private delegate DirectoryObject CreateDirectoryObjectDelegate(SearchResult result);
	}
}
