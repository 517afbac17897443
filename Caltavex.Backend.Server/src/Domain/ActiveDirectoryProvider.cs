/*
 * Reads domains, organizational units, groups, users and computers out of Active Directory through
 * System.DirectoryServices, resolves and checks user credentials by SID, and records where a
 * synchronization stopped so the next run can fetch only changes. Init stores credentials and
 * settings; BeginSynchronization then lets GetRoot_ choose a global catalog or domain controller,
 * fills a static table mapping each domain DN to its NT4 name, and leaves root_ open for Search_.
 * The GetAll methods run Search_ lazily while impersonating the configured Windows account, and a
 * per-kind converter turns each search result into a DirectoryObject. EndSynchronization releases
 * root_ and the domain table and writes the controller name, invocation ID and next USN into the
 * config element, which GetRoot_ reads back next time to decide whether an incremental run is
 * allowed. Search_ throws unless BeginSynchronization ran first, and UserFromResult_ relies on the
 * domain table that BeginSynchronization builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.Security.Principal;
using System.Text;
using System.Globalization;
using System.Diagnostics;
using System.Management;
using System.Xml;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;
using Caltavex.Common.Domain;
using ActiveDs;

using DataUtils = Caltavex.Utils.DataUtils;
using LdapUtils = Caltavex.Utils.LdapUtils;

namespace Caltavex.Backend.Server.Domain
{
    public class ActiveDirectoryProvider : IDirectoryProvider 
    {
        /// <summary>
        /// Attribute names on the sync config XML element: EndSynchronization writes them and
        /// GetRoot_ reads them back to judge whether an incremental run can continue from the same
        /// controller.
        /// </summary>
        private abstract class Keys
        {
            public const string DomainControllerString = "adDc";
            public const string InvocationIdGuid = "adIId";
            public const string HighestUsnInt64 = "adHUsn";
        }

        private string userName_;
        private string userDomain_;
        private string userPassword_;

        /// <summary>
        /// Created once in Init and shared by every operation; each operation calls Impersonate on
        /// it and disposes it when done, through a using block or a finally block.
        /// </summary>
        private WindowsUserImpersonator impersonator_;

        /// <summary>
        /// Static, so it is shared by all instances; GetNetBiosName_ creates it on first use and
        /// EndSynchronization drops it.
        /// </summary>
        private static IADsNameTranslate oNameTranslate_ = null;
        /// <summary>
        /// Static table with columns NetBiosName and DN, one row per domain; rebuilt by
        /// BeginSynchronization, read by the static UserFromResult_, and cleared by
        /// EndSynchronization.
        /// </summary>
        private static DataTable domains_;

        private ICollection<DirectoryProviderConfig.AlternateDirectoryConfig> alternateDirectories_;

        private Tracer tracer_;
    
        /// <summary>
        /// Passed to DirectorySearcher.PageSize in Search_; the value -1 leaves the searcher's own
        /// default in place.
        /// </summary>
        private int pageSize_ = 999;

        #region IDirectoryProvider Members

        /// <summary>
        /// Must run before any other member, since every method relies on tracer_, the credentials
        /// and impersonator_ set here.
        /// </summary>
        public void Init(DirectoryProviderConfig config)
        {
            tracer_ = config.Tracer;
            userName_ = config.WinUser;
            userDomain_ = config.WinDomain;
            userPassword_ = config.WinPassword;
            alternateDirectories_ = config.AlternateDirectories;
            namingContext_ = config.NamingContext;

            if (namingContext_ == null || namingContext_.Length == 0)
            {
                showEntireForest_ = true;
            }

            // Trimmed so that a blank setting such as "  " becomes empty, which GetRoot_ treats as
            // no configured controller through IsNullOrEmpty.
            configuredDCHostName_ = config.DomainControllerHostName == null ? null : config.DomainControllerHostName.Trim();

            useShortHostNames_ = config.UseShortHostNames;

            impersonator_ = new WindowsUserImpersonator(userName_, userDomain_, userPassword_, tracer_);

            tracer_.Info("Initialized active directory provider with : \r\nwinUser=" + userName_ + "\r\nwinDomain=" + userDomain_);
        }
        
        /// <summary>
        /// Binds a full (non-incremental) root with no config and forces a round trip, so an
        /// unreachable controller shows up here as WrongDomainController; GetRoot_ also overwrites
        /// newDc_, newUsn_, newInvocationId_ and incremental_ as a side effect.
        /// </summary>
        public void Validate()
        {
            try
            {
                using (impersonator_)
                {
                    impersonator_.Impersonate();

                    using (DirectoryEntry root = GetRoot_(false, null))
                    {
                        string name = root.Name;
                        // RefreshCache loads the entry's properties, which forces the actual bind;
                        // constructing a DirectoryEntry alone does not contact the server.
                        root.RefreshCache();
                        root.Close();
                    }
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                tracer_.Error(ex, "Could not connect to domain controller");
                // Only COMException is translated; SOperationAbortedException thrown inside
                // GetRoot_, for example when the global catalog has no children, passes through
                // unchanged.
                throw new SOperationAbortedException(ex, Errors.WrongDomainController);
            }
        }

        /// <summary>
        /// Builds the table from the domain search results; each DN is resolved to its NT4 name one
        /// at a time through GetNetBiosName_, so one failed translation aborts the whole build.
        /// </summary>
        private void InitializeDomainsTable_(IEnumerable<DirectoryObject> domainObjects)
        {
            domains_ = new DataTable();
            domains_.Columns.Add("NetBiosName", typeof(string));
            domains_.Columns.Add("DN", typeof(string));

            string dn;
            string netBios;

            foreach (DirectoryObject ditem in domainObjects)
            {
                dn = ditem.DistinguishedName;
                netBios = GetNetBiosName_(dn);

                domains_.Rows.Add(new object[] { netBios, dn });
            }  
        }

        /// <summary>
        /// Feeds the DN in as ADS_NAME_TYPE_1779 (type 1) and reads it back as ADS_NAME_TYPE_NT4
        /// (type 3), reusing the one static translator for every call.
        /// </summary>
        static string GetNetBiosName_(string dn)
        {
            if (oNameTranslate_ == null)
            {
                oNameTranslate_ = new NameTranslate();
            }

            oNameTranslate_.Set(1 /* ADS_NAME_TYPE_1779 */,
                                      dn);
            return oNameTranslate_.Get(3 /* ADS_NAME_TYPE_NT4 */);
        }

        /// <summary>
        /// Returns whether the following searches will be incremental, which is only known after
        /// GetRoot_ has checked the stored controller, invocation ID and USN against the live
        /// directory.
        /// </summary>
        public bool BeginSynchronization(bool tryIncremental, XmlElement config)
        {
            bool retVal;

            using (impersonator_)
            {
                impersonator_.Impersonate();

                // First pass with tryIncremental false: GetRoot_ clears incremental_, so Search_
                // adds no uSNChanged bound and every domain is listed, not just changed ones,
                // which UserFromResult_ needs to find each user's domain.
                root_ = GetRoot_(false, config);

                IEnumerable<DirectoryObject> domainObjects =
                Search_(DOMAIN_SEARCH_FILTER, CONTAINER_SEARCH_PROPERTIES, DomainFromResult_);

                InitializeDomainsTable_(domainObjects);
                
                root_.Dispose();
                root_ = null;

                // Second root, the one the GetAll methods search; incremental_ as set by this call
                // decides whether Search_ limits results to changed objects.
                root_ = GetRoot_(tryIncremental, config);

                retVal = incremental_;
            }

            return retVal;

        }

        /// <summary>
        /// Begins the synchronization as above and gives the domain controller it contacts.
        /// </summary>
        public bool BeginSynchronization(bool tryIncremental, XmlElement config, out string dcName)
        {
            bool incremental = BeginSynchronization(tryIncremental, config);
            // newDc_ is the DnsHostName read from RootDSE by the second GetRoot_ call.
            dcName = newDc_;
            return incremental;
        }

        /// <summary>
        /// Writes the bookmark even when no synchronization is open, in which case it stores
        /// whatever the last GetRoot_ call (possibly from Validate) left in newDc_,
        /// newInvocationId_ and newUsn_.
        /// </summary>
        public void EndSynchronization(XmlElement config)
        {
            if (root_ != null)
            {
                if (domains_ != null)
                {
                    domains_.Clear();
                    domains_.Dispose();
                    domains_ = null;
                }

                oNameTranslate_ = null;

                root_.Dispose();
                root_ = null;
            }

            if (config != null)
            {
                XmlUtils.SetAttributeValue(config, Keys.DomainControllerString, newDc_, false);
                XmlUtils.SetAttributeValue(config, Keys.InvocationIdGuid, newInvocationId_.ToString(), false);
                // newUsn_ is already highestCommittedUSN + 1, so with a committed USN of 5000 the
                // stored value is 5001 and the next incremental search asks for uSNChanged >=
                // 5001.
                XmlUtils.SetAttributeValue(config, Keys.HighestUsnInt64, newUsn_.ToString(CultureInfo.InvariantCulture), false);
            }
        }

        /// <summary>
        /// An iterator, so nothing here runs until the caller starts enumerating; impersonation
        /// begins on the first MoveNext and the finally block runs when enumeration ends or the
        /// enumerator is disposed.
        /// </summary>
        public IEnumerable<DirectoryObject> GetAllDomainsAndOUs()
        {
            tracer_.Debug(">>> Getting all Domains and OUs");

            try
            {
                impersonator_.Impersonate();

                // These two calls only create lazy sequences; the LDAP queries run inside the
                // foreach loops below, and root_ is checked then, so a missing
                // BeginSynchronization surfaces as InvalidOperationException on the first
                // MoveNext.
                IEnumerable<DirectoryObject> ous = 
                    Search_(OU_SEARCH_FILTER, CONTAINER_SEARCH_PROPERTIES, OUFromResult_);
                IEnumerable<DirectoryObject> domains = 
                    Search_(DOMAIN_SEARCH_FILTER, CONTAINER_SEARCH_PROPERTIES, DomainFromResult_);

                // All OUs are yielded before any domain.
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

                // Search_ is lazy, so the LDAP query runs while the caller enumerates the result,
                // inside this try block.
                foreach (DirectoryObject group in Search_(GROUP_SEARCH_FILTER, GROUP_SEARCH_PROPERTIES, GroupFromResult_))
                {
                    yield return group;
                }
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
            
                // UserFromResult_ looks each user's domain up in domains_, so this must run
                // between BeginSynchronization and EndSynchronization.
                foreach (DirectoryObject user in Search_(USER_SEARCH_FILTER, USER_SEARCH_PROPERTIES, UserFromResult_))
                {
                    yield return user;
                }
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

                // ComputerFromResult_ is an instance method because it reads useShortHostNames_.
                foreach (DirectoryObject computer in Search_(COMPUTER_SEARCH_FILTER, COMPUTER_SEARCH_PROPERTIES, ComputerFromResult_))
                {
                    yield return computer;
                }
            }
            finally
            {
                impersonator_.Dispose();
                tracer_.Debug("<<< Got all Comptuers");
            }           
        }

        /// <summary>
        /// Returns the SIDs of every group the object belongs to, each as backslash-escaped hex,
        /// the same form GroupFromResult_ stores for a group's SID; returns null, not an empty
        /// array, when anything fails.
        /// </summary>
        public string[] GetGroupsMemberships(string dn)
        {
            tracer_.Debug(">>> Getting groups memberships for {0}", dn);

            try
            {
                // escape / in DNs

                dn = dn.Replace("/", "\\/");

                impersonator_.Impersonate();

                // Serverless LDAP path, so the bind goes to a controller of the current security
                // context's domain rather than to root_, which this method does not need.
                using (DirectoryEntry ou = new DirectoryEntry("LDAP://" + dn))
                {
                    // tokenGroups is a constructed attribute, so it is only returned when
                    // requested explicitly like this.
                    ou.RefreshCache(new string[] { "tokenGroups" });

                    string[] groups = new string[ou.Properties["tokenGroups"].Count];
                    int idx = 0;

                    foreach (byte[] sid in ou.Properties["tokenGroups"])
                    {
                        groups[idx] = ConvertSidToString_(sid);
                        idx++;
                    }

                    ou.Close();
                    return groups;
                }
            }
            catch (Exception ex)
            {
                // The logged DN is the escaped form built above.
                tracer_.Warning(ex, "Could not determine group memberships for {0}", dn);
                return null;
            }
            finally
            {
                impersonator_.Dispose();
                tracer_.Debug("<<< Got groups memberships for {0}", dn);
            }
        }

        /// <summary>
        /// Binds as the configured account; rootPath starts null so GetUsername_ resolves the
        /// global catalog path itself. Returns an empty string when the SID is not found or the
        /// lookup fails.
        /// </summary>
        public string GetUsername(string userID)
        {
            string dsUser = WinEnvUtils.GetFullUserName(userName_, userDomain_);

            string rootPath = null;

            return GetUsername_(userID, ref rootPath, dsUser, userPassword_);
        }

        /// <summary>
        /// Tries the main directory first and then each alternate directory in order; the first
        /// successful bind wins. On failure, username holds whatever the last attempt resolved,
        /// which may be an empty string.
        /// </summary>
        public bool AuthenticateUser(string userID, string password, out string username)
        {
            string dsUser = WinEnvUtils.GetFullUserName(userName_, userDomain_);

            if (AuthenticateUser_(userID, password, out username, null, dsUser, userPassword_))
            {
                return true;
            }

            foreach (DirectoryProviderConfig.AlternateDirectoryConfig altDirectory in alternateDirectories_)
            {
                if (AuthenticateUser_(userID,
                                      password,
                                      out username,
                                      altDirectory.RootPath,
                                      altDirectory.Username,
                                      altDirectory.Password))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up a computer through the global catalog without needing BeginSynchronization; an
        /// empty string is returned when nothing matches or the search fails.
        /// </summary>
        public string GetMachineGuid(string machineName)
        {
            string guid = string.Empty;

            string computerFilter = "(&(objectClass=computer)(Name={0}))";

            using (impersonator_)
            {
                impersonator_.Impersonate();

                tracer_.Info("Search the GUID of machine {0}", machineName);

                DirectoryEntry entry = new DirectoryEntry(GetDirectoryEntryPath_());

                // The filter uses only the text before the first dot, so "pc1.corp.local" searches
                // for (Name=pc1), and the loop then keeps the first result whose Name equals the
                // full machineName.
                using (DirectorySearcher search = new DirectorySearcher(entry, string.Format(computerFilter, ExtractDomainName_(machineName))))
                {
                    try
                    {
                        search.CacheResults = true;
                        foreach (SearchResult searchResult in search.FindAll())
                        {
                            DirectoryObject computer = ComputerFromResult_(searchResult);

                            if (computer.Name == machineName)
                            {
                                guid = computer.Guid.ToString();
                                break;
                            }
                        }
                    }
                    catch
                    {
                        // a failed search leaves the GUID empty
                    }
                }
            }

            return guid;
        }
        #endregion

        /// <summary>
        /// A change applies to the next Search_ call; -1 leaves paging at the DirectorySearcher
        /// default.
        /// </summary>
        public int PageSize
        {
            get
            {
                return pageSize_;
            }
            set
            {
                pageSize_ = value;
            }
        }

        #region private methods

        /// <summary>
        /// Collapses doubled backslashes and then removes the escape before #, so "OU=\#Sales,DC=x"
        /// becomes "OU=#Sales,DC=x". A result without objectGuid makes new Guid throw, and Search_
        /// logs and skips it.
        /// </summary>
        private static DirectoryObject OUFromResult_(SearchResult result)
        {
            byte[] guid = GetByteArrayProperty_(result, "objectGuid");
            string dn = GetStringProperty_(result, "distinguishedName").Replace("\\\\", "\\");

            return DirectoryObject.OU(dn.Replace("\\#", "#"),
                        new Guid(guid));
        }

        /// <summary>
        /// Unlike OUFromResult_, the domain DN is kept exactly as the directory returned it.
        /// </summary>
        private static DirectoryObject DomainFromResult_(SearchResult result)
        {
            byte[] guid = GetByteArrayProperty_(result, "objectGuid");

            return DirectoryObject.Domain(GetStringProperty_(result, "distinguishedName"),
                        new Guid(guid));
        }

        private static DirectoryObject GroupFromResult_(SearchResult result)
        {
            string dn = GetStringProperty_(result, "distinguishedName");
            string name = LdapUtils.FormatForSearch(GetStringProperty_(result, "name"));
            string description = GetStringProperty_(result, "description");
            // Group SIDs are kept as backslash-escaped hex through GetSid_, matching
            // GetGroupsMemberships, whereas users get the S-1-... form from GetForUserSid_.
            string sid = GetSid_(result);
            byte[] guid = GetByteArrayProperty_(result, "objectGuid");

            if (description == null)
            {
                description = string.Empty;
            }

            return DirectoryObject.Group(name,
                        new Guid(guid),
                        dn,
                        sid,
                        description);
        }

        /// <summary>
        /// Static, yet it reads the static domains_ table, so it only works after
        /// InitializeDomainsTable_ has run.
        /// </summary>
        private static DirectoryObject UserFromResult_(SearchResult result)
        {
			string dn = GetStringProperty_(result, "distinguishedName");
			string domainName = LdapUtils.ExtractDomainName(dn);
            string name = LdapUtils.FormatForSearch(String.Format("{0}@{1}", GetStringProperty_(result, "samaccountname"), domainName));
            byte[] guid = GetByteArrayProperty_(result, "objectGuid");

            // username is the text before the last '@' of the formatted name, that is the
            // account-name part of "account@domain".
            int atmarkIdx = name.LastIndexOf('@');
            string netBiosName = String.Empty;
            string username = name.Substring(0, atmarkIdx);
            string userNameWithDomain = domainName + "\\" + username;
            string sid = GetForUserSid_(result);

            // Takes the DN from the first "DC=" to the end: "CN=Ann,OU=Staff,DC=corp,DC=local"
            // gives "DC=corp,DC=local". A DN with no "DC=" makes IndexOf return -1 and Substring
            // throw, so Search_ logs and skips the user.
            string domainNameFromDN = dn.Substring(dn.IndexOf("DC="), dn.Length - dn.IndexOf("DC="));
            // Single quotes are doubled because DataTable.Select parses the string as an
            // expression where ' delimits text.
            DataRow[] domainRow = domains_.Select("DN = '" + domainNameFromDN.Replace("'", "''") + "'");
            // With no matching domain row, netBiosName stays empty, and an empty value is what the
            // DirectoryObject gets.
            if (domainRow.Length > 0)
            {
                netBiosName = domainRow[0]["NetBiosName"] + username;
            }

            return DirectoryObject.User(name,
                        new Guid(guid),
                        dn,
                        DataUtils.GetSafeName(userNameWithDomain.ToLower()),
                        sid,
                        DataUtils.GetSafeName(netBiosName.ToLower()));
        }

        /// <summary>
        /// Builds the computer's DirectoryObject from the FQDN, GUID, DN and a host name whose form
        /// depends on useShortHostNames_.
        /// </summary>
        private DirectoryObject ComputerFromResult_(SearchResult result)
        {
			string dn = GetStringProperty_(result, "distinguishedName");
            string fqdn = GetStringProperty_(result, "dnshostname");
			string computerName = LdapUtils.ExtractName(dn);
            byte[] guid = GetByteArrayProperty_(result, "objectGuid");

            // AD doesn't declare the dnshostname, construct it from the domain and the hostname
            if (fqdn == null)
            {
                // Fallback FQDN built as "<name>.<domain>" from the DN when dnshostname is absent.
                fqdn = string.Format("{0}.{1}", computerName, LdapUtils.ExtractDomainName(dn));
            }

            // Short names give just the computer name; otherwise the FQDN, either read or built
            // above.
            string hostname = useShortHostNames_ ? computerName : fqdn;

            return DirectoryObject.Computer(fqdn,
                new Guid(guid),
                dn,
                hostname);
        }

        /// <summary>
        /// Returns only the first value of the property, and null both when it is absent and when
        /// that value is not a string; the property must also be listed in the search's property
        /// array or it is never loaded.
        /// </summary>
        private static string GetStringProperty_(SearchResult result, string propertyName)
        {
            if (!result.Properties.Contains(propertyName))
            {
                return null;
            }

            return result.Properties[propertyName][0] as String;
        }

        private static byte[] GetByteArrayProperty_(SearchResult result, string propertyName)
        {
            if (!result.Properties.Contains(propertyName))
            {
                return null;
            }

            return result.Properties[propertyName][0] as byte[];
        }

        /// <summary>
        /// Produces the textual S-1-... form of the SID through SecurityIdentifier; null when
        /// objectSid was not returned.
        /// </summary>
        private static string GetForUserSid_(SearchResult result)
        {
            if (!result.Properties.Contains("objectSid"))
            {
                return null;
            }

            byte[] sidAsByteArray = result.Properties["objectSid"][0] as byte[];
            return GetSIDFromByteArray_(sidAsByteArray);
        }

        /// <summary>
        /// Produces the backslash-escaped hex form through ConvertSidToString_; null when objectSid
        /// was not returned.
        /// </summary>
        private static string GetSid_(SearchResult result)
        {
            if (!result.Properties.Contains("objectSid"))
            {
                return null;
            }

            byte[] sidAsByteArray = result.Properties["objectSid"][0] as byte[];
            return ConvertSidToString_(sidAsByteArray);
        }

        private static string GetSIDFromByteArray_(byte[] SID)
        {
            SecurityIdentifier objSID = new SecurityIdentifier(SID, 0);
            return objSID.Value;
        }

        /// <summary>
        /// Each byte becomes a backslash and two uppercase hex digits, so {0x01, 0x05} gives
        /// "\01\05", three characters per byte as the capacity assumes.
        /// </summary>
        private static string ConvertSidToString_(byte[] bytes)
        {
            StringBuilder stringSid = new StringBuilder(bytes.Length * 3);
            for (int idx = 0; idx < bytes.Length; idx++)
            {
                stringSid.AppendFormat(@"\{0}", bytes[idx].ToString("X2"));
            }

            return stringSid.ToString();
        }

        private string GetDirectoryEntryPath_()
        {
            string baseEntryPath;

            if (userName_ != null)
            {
                string winFullUserName = WinEnvUtils.GetFullUserName(userName_, userDomain_);

                tracer_.Info("Using username {0} to find the Global Catalog", winFullUserName);

                using (DirectoryEntry gc = new DirectoryEntry("GC:", winFullUserName, userPassword_))
                {
                    IEnumerator enumerator = gc.Children.GetEnumerator();
                    if (!enumerator.MoveNext())
                    {
                        throw SOperationAbortedException.WithFormat(Errors.SAD_AccessError, "Failed to access AD Global Catalog with username {0}", winFullUserName);
                    }

                    using (DirectoryEntry adContainerEntry = enumerator.Current as DirectoryEntry)
                    {
                        baseEntryPath = adContainerEntry.Path.Substring("GC://".Length);
                    }

                    gc.Close();
                }
            }
            else
            {
                using (DirectoryEntry gc = new DirectoryEntry("GC:"))
                {
                    IEnumerator enumerator = gc.Children.GetEnumerator();
                    if (!enumerator.MoveNext())
                    {
                        throw SOperationAbortedException.WithFormat(Errors.SAD_AccessError, "Failed to access Active Directory Global Catalog");
                    }

                    using (DirectoryEntry adContainerEntry = enumerator.Current as DirectoryEntry)
                    {
                        baseEntryPath = adContainerEntry.Path.Substring("GC://".Length);
                    }

                    gc.Close();
                }
            }

            return "GC://" + baseEntryPath;
        }
        
        /// <summary>
        /// Picks the server to bind to, reads its RootDSE to record the controller name, next USN
        /// and invocation ID, and decides whether incremental mode survives. Every call, including
        /// the one from Validate, overwrites incremental_, newDc_, newUsn_, newInvocationId_ and,
        /// when incremental, previousUsn_.
        /// </summary>
        private DirectoryEntry GetRoot_(bool tryIncremental, XmlElement config)
        {

            tracer_.Debug("Try Incremental: {0}", tryIncremental.ToString());

            incremental_ = tryIncremental;  
            
            // get previous values, if any and if incremental mode is requested
            string dc = null;
            string invocationId = null;
            string highestUsn = null;

            // All three stored values are required; if any one is missing the run falls back to a
            // full sync.
            if (incremental_ && config != null)
            {
                dc = XmlUtils.GetAttributeValue(config, Keys.DomainControllerString, false);
                invocationId = XmlUtils.GetAttributeValue(config, Keys.InvocationIdGuid, false);
                highestUsn = XmlUtils.GetAttributeValue(config, Keys.HighestUsnInt64, false);

                if (dc == null || invocationId == null || highestUsn == null)
                {
                    incremental_ = false;
                }
            }

            string previousDc = null;
            if (incremental_)
            {
                previousDc = dc;
            }

            // Forest mode searches the global catalog; otherwise a normal LDAP bind limited to the
            // naming context.
            string prefix = showEntireForest_ ? "GC://" : "LDAP://";
            string basePath;
            string rootSuffix = string.Empty;

            // If a specific domain controller is configured, use it instead the default one
            if (!string.IsNullOrEmpty(configuredDCHostName_))
            {
                // A configured controller wins over the stored one; previousDc is cleared so the
                // stored host name plays no part in the check further down.
                basePath = configuredDCHostName_;
                previousDc = null;
            }
            else if (showEntireForest_)
            {
                // Use the global catalog
                if (incremental_)
                {
                    // Incremental forest runs return to the controller recorded last time, because
                    // USNs are only meaningful on the server that issued them.
                    basePath = previousDc;
                }
                else
                {
                    if (userName_ != null)
                    {
                        string winFullUserName = WinEnvUtils.GetFullUserName(userName_, userDomain_);

                        tracer_.Info("Sending " + winFullUserName + " as the user in the string");

                        using (DirectoryEntry gc = new DirectoryEntry("GC:", winFullUserName, userPassword_))
                        {
                            IEnumerator enumerator = gc.Children.GetEnumerator();
                            if (!enumerator.MoveNext())
                            {
                                throw SOperationAbortedException.WithFormat(Errors.SAD_AccessError, "Failed to access Active Directory Global Catalog");
                            }

                            using (DirectoryEntry adContainerEntry = enumerator.Current as DirectoryEntry)
                            {
                                basePath = adContainerEntry.Path.Substring("GC://".Length);
                            }
                            
                            gc.Close();
                        }
                    }
                    else
                    {
                        using (DirectoryEntry gc = new DirectoryEntry("GC:"))
                        {
                            IEnumerator enumerator = gc.Children.GetEnumerator();
                            if (!enumerator.MoveNext())
                            {
                                throw SOperationAbortedException.WithFormat(Errors.SAD_AccessError, "Failed to access Active Directory Global Catalog");
                            }

                            using (DirectoryEntry adContainerEntry = enumerator.Current as DirectoryEntry)
                            {
                                basePath = adContainerEntry.Path.Substring("GC://".Length);
                            }

                            gc.Close();
                        }
                    }
                }
            }
            else
            {
                if (incremental_)
                {
                    basePath = previousDc;
                    rootSuffix = "/" + namingContext_;
                }
                else
                {
                    basePath = namingContext_;
                }
            }

            tracer_.Debug("Contacting {0}{1}/RootDSE", prefix, basePath);

            string serverName;

            using (DirectoryEntry root = new DirectoryEntry(prefix + basePath + "/" + ROOT_DSE))
            {
                // DnsHostName on RootDSE names the controller that actually answered, which can
                // differ from basePath when basePath is a domain or context rather than a host.
                newDc_ = root.Properties[DNS_HOST_NAME].Value as String;

                // If a specific domain controller is configured, use it instead the default one
                if (!string.IsNullOrEmpty(configuredDCHostName_))
                {
                    // With a configured controller, previousDc is set equal to the answering host,
                    // so the mismatch check below never throws and only the invocation ID check
                    // can still cancel incremental mode.
                    previousDc = newDc_;
                }

                // An incremental run that reaches a different controller than last time is aborted
                // rather than silently turned into a full sync.
                if (newDc_ != previousDc && previousDc != null)
                {
                    throw new SOperationAbortedException(Errors.SAD_WrongDc, "Could not contact dc");
                }

                // Reached with previousDc null, i.e. a full run was already chosen; if DnsHostName
                // is also null the else branch runs instead.
                if (newDc_ != previousDc)
                {
                    tracer_.Info("Previous domain controller is null, running full sync on {0}", newDc_);

                    incremental_ = false;
                }
                else
                {
                    tracer_.Info("Contacting " + newDc_ + " for {0} sync", incremental_ ? "an incremental" : "a full");
                }

                // Captured before any search runs, so an object changed during this sync gets a
                // USN at or above this value and is fetched again next time.
                newUsn_ = Convert.ToInt64(root.Properties[HIGHEST_COMMITTED_USN].Value) + 1;

                tracer_.Debug("New USN: {0}", newUsn_.ToString());
                

                // dsServiceName is the DN of the controller's NTDS settings object, where its
                // invocationID lives.
                serverName = root.Properties[DS_SERVICE_NAME].Value as String;

                root.Close();
            }

            using (DirectoryEntry dsaRoot = new DirectoryEntry(string.Format("LDAP://{0}/{1}", newDc_, serverName)))
            {
                // retrieve the invocation id of the selected dc
                byte[] array = dsaRoot.Properties[INVOCATION_ID].Value as byte[];
                // The invocation ID is always recorded, so EndSynchronization can store it even
                // after a full run.
                newInvocationId_ = new Guid(array);

                if (incremental_)
                {
                    // if they do not match, we cannot continue an incremental
                    Guid tmp = new Guid(invocationId);
                    // A changed invocation ID means the controller's USN sequence can no longer be
                    // compared with the stored one, so the run becomes a full sync.
                    if (newInvocationId_ != tmp)
                    {
                        tracer_.Info("InvocationId does not match");
                        incremental_ = false;
                    }
                }
                dsaRoot.Close();
            }

            if (incremental_)
            {
                // Parsed only when incremental mode survived every check; it becomes the lower
                // bound Search_ adds to each filter.
                previousUsn_ = Int64.Parse(highestUsn, CultureInfo.InvariantCulture);
                tracer_.Debug("Previous USN: {0}", previousUsn_.ToString());
            }

            tracer_.Info("_incremental = " + incremental_.ToString());

            tracer_.Info("Returning prefix={0}, basePath={1}", prefix, basePath);

            // The caller owns the returned entry; BeginSynchronization keeps it in root_ until
            // EndSynchronization disposes it.
            return new DirectoryEntry(prefix + basePath + rootSuffix);
        }

        /// <summary>
        /// Lazy iterator: root_ is checked, and the searcher and result collection are created,
        /// only when enumeration starts, and they are disposed when it ends or the enumerator is
        /// disposed.
        /// </summary>
        private IEnumerable<DirectoryObject> Search_(string filter, string[] properties, CreateDirectoryObjectDelegate_ dlg)
        {
            if (root_ == null)
            {
                throw new InvalidOperationException("BeginSynchronization was not called!");
            }

            if (incremental_)
            {
                // In incremental mode the filter gets a uSNChanged lower bound of previousUsn_,
                // e.g. 5001, so only objects changed since the last recorded USN come back.
                filter = string.Format(USN_CHANGED_FILTER_FORMAT, filter, previousUsn_);
            }

            using (DirectorySearcher searcher = new DirectorySearcher(root_,
                filter,
                properties,
                SearchScope.Subtree))
            {
                // Results are streamed once and not kept, which keeps memory flat on large
                // directories.
                searcher.CacheResults = false;
                if (pageSize_ != -1)
                {
                    searcher.PageSize = pageSize_;
                }

                using (SearchResultCollection results = searcher.FindAll())
                {
                    foreach (SearchResult result in results)
                    {
                        DirectoryObject ditem = null;

                        try
                        {
                            // A converter that throws, e.g. on a missing objectGuid, costs only
                            // that one result: it is logged and the loop moves on; null results
                            // are also skipped.
                            ditem = dlg(result);
                        }
                        catch (Exception ex)
                        {
                            tracer_.Error(ex, "Error creating object from  {0}", result.Path);
                        }

                        if (ditem != null)
                        {
                            yield return ditem;
                        }
                    }
                }
            }
        }

        private delegate DirectoryObject CreateDirectoryObjectDelegate_(SearchResult result);

        /// <summary>
        /// The property arrays limit which attributes each search loads; a converter that reads an
        /// attribute missing from its array gets null from GetStringProperty_ or
        /// GetByteArrayProperty_.
        /// </summary>
        private static readonly string[] CONTAINER_SEARCH_PROPERTIES = new string[]
        { 
            "distinguishedName",
            "objectGuid"
        };

        private static readonly string[] GROUP_SEARCH_PROPERTIES = new string[]
        { 
            "distinguishedName",
            "name",
            "description",
            "objectSid",
            "objectGuid"
        };

        private static readonly string[] USER_SEARCH_PROPERTIES = new string[]
        { 
            "distinguishedName",
            "samaccountname",
            "objectGuid",
            "objectSid"
        };

        private static readonly string[] COMPUTER_SEARCH_PROPERTIES = new string[]
        { 
            "distinguishedName",
            "dnshostname",
            "objectGuid"
        };        

        #endregion

        #region consts

        // strings used for searching the domain for elements
        private const string ROOT_DSE = "RootDSE";
        private const string DEFAULT_NAMING_CONTEXT = "defaultNamingContext";
        private const string DNS_HOST_NAME = "DnsHostName";
        private const string DS_SERVICE_NAME = "dsServiceName";
        private const string HIGHEST_COMMITTED_USN = "highestCommittedUSN";
        private const string INVOCATION_ID = "invocationID";

        // filter to query incremental changes
        private const string USN_CHANGED_FILTER_FORMAT = "(&({0})(uSNChanged>={1}))";

        private const string DOMAIN_SEARCH_FILTER = @"(objectCategory=domain)";
        /// <summary>
        /// Matches OUs, builtinDomain and lostAndFound objects, and plain containers only when
        /// named Computers or Users.
        /// </summary>
        private const string OU_SEARCH_FILTER = @"(|(objectCategory=organizationalUnit)(objectCategory=builtinDomain)(objectCategory=lostAndFound)(&(objectCategory=container)(|(cn=Computers)(cn=Users))))";
        private const string GROUP_SEARCH_FILTER = @"(objectCategory=group)";
        /// <summary>
        /// samaccountname=* is a presence test, so person objects without an account name are left
        /// out.
        /// </summary>
        private const string USER_SEARCH_FILTER = @"(&(objectCategory=person)(samaccountname=*))";
        private const string COMPUTER_SEARCH_FILTER = @"(objectCategory=computer)";
        #endregion

        #region members

        /// <summary>
        /// Set by BeginSynchronization, searched by Search_, disposed by EndSynchronization; null
        /// outside that window.
        /// </summary>
        private DirectoryEntry root_;

        /// <summary>
        /// Set to true by Init when no naming context is given.
        /// </summary>
        private bool showEntireForest_ = false;

        private string namingContext_;

		private bool useShortHostNames_;

        /// <summary>
        /// Decided by GetRoot_; Search_ adds the USN bound only while it is true.
        /// </summary>
        private bool incremental_ = false;
        private long previousUsn_ = 0;
        /// <summary>
        /// Highest committed USN plus one, stored by EndSynchronization for the next run.
        /// </summary>
        private long newUsn_ = 0;
        private string newDc_ = null;
        private Guid newInvocationId_;

        private string configuredDCHostName_;

        #endregion
        #region help methods

		/// <summary>
		/// Returns the text before the first dot, so "pc1.corp.local" gives "pc1"; a name without a
		/// dot, or an empty string, comes back unchanged.
		/// </summary>
		private string ExtractDomainName_(string compName)
		{
			if (compName == string.Empty)
			{
				return compName;
			}
			int lastIndex = compName.IndexOf('.');
			if (lastIndex > -1)
			{
				compName = compName.Substring(0, lastIndex);
			}
			return compName;
 		}

        /// <summary>
        /// Converts an S-1-... SID to its binary form and then to hex; for an LDAP filter each byte
        /// gets a leading backslash, so "S-1-5-32-544" gives
        /// "\01\02\00\00\00\00\00\05\20\00\00\00\20\02\00\00". Malformed input throws from the
        /// SecurityIdentifier constructor.
        /// </summary>
        private string ConvertToOctetSid_(string sddlSid, bool formatForSearcher)
        {
            SecurityIdentifier sid = new SecurityIdentifier(sddlSid);

            byte[] sidBinaryForm = new byte[sid.BinaryLength];
            sid.GetBinaryForm(sidBinaryForm, 0);

            StringBuilder hexSid = new StringBuilder();
            for (int i = 0; i < sidBinaryForm.Length; i++)
            {
                if (formatForSearcher)
                {
                    hexSid.AppendFormat("\\{0}", sidBinaryForm[i].ToString("X2"));
                }
                else
                {
                    hexSid.Append(sidBinaryForm[i].ToString("X2"));
                }
            }

            return hexSid.ToString();
        }

        /// <summary>
        /// Finds the object with the given SID and returns "account@domain", or an empty string on
        /// no match, missing attributes or any error. rootPath is passed by reference so that, when
        /// it starts empty, the resolved global catalog path is handed back and AuthenticateUser_
        /// checks the password against the same path.
        /// </summary>
        private string GetUsername_(string userID, ref string rootPath, String adminUser, String adminPassword)
		{
            string userName = string.Empty;

            try
            {
                string octetSid = ConvertToOctetSid_(userID, true);

                rootPath = string.IsNullOrEmpty(rootPath) ? GetDirectoryEntryPath_() : rootPath;

                tracer_.Info("Search the username of SID {0} in {1} using admin user {2}", userID, rootPath, adminUser);

                // Binds with the admin credentials given, not under impersonation, using Secure,
                // Signing and Sealing so the bind is authenticated and the traffic is signed and
                // encrypted.
                using (DirectoryEntry entry = new DirectoryEntry(rootPath, adminUser, adminPassword, AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing))
                {
                    using (DirectorySearcher search = new DirectorySearcher(entry, string.Format("(objectSid={0})", octetSid)))
                    {
                        search.CacheResults = true;

                        SearchResult searchResult = search.FindOne();

                        if (searchResult == null)
                        {
                            return string.Empty;
                        }

                        // The attributes are read from a fresh DirectoryEntry rather than from the
                        // search result, which was loaded with the searcher's default properties.
                        DirectoryEntry directoryEntry = searchResult.GetDirectoryEntry();

                        if (!directoryEntry.Properties.Contains("distinguishedName") || !directoryEntry.Properties.Contains("samaccountname"))
                        {
                            return string.Empty;
                        }

                        string dn = directoryEntry.Properties["distinguishedName"].Value.ToString();
                        PropertyValueCollection accountName = directoryEntry.Properties["samaccountname"];

                        if (accountName.Count == 0)
                        {
                            return string.Empty;
                        }

                        userName = string.Format("{0}@{1}", accountName[0], LdapUtils.ExtractDomainName(dn));
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Warning(ex, "Could not get username");
            }

            tracer_.Info("Found username of ID {0}: {1}", userID, userName);

            return userName;
        }

        /// <summary>
        /// First resolves the SID to "account@domain" with the admin credentials, then binds as
        /// that name with the given password; the bind succeeding is the proof.
        /// </summary>
        private bool AuthenticateUser_(string userID, string password, out string username, string rootPath, string adminUser, string adminPassword)
        {
            username = GetUsername_(userID, ref rootPath, adminUser, adminPassword);

            // A bind with an empty password would not check the user's password at all.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            try
            {
                tracer_.Info("Check the password of the user {0} in {1}", username, rootPath);

                using (DirectoryEntry entry = new DirectoryEntry(rootPath, username, password, AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing))
                {
                    // With the property cache off, InvokeGet goes to the server at once, which
                    // forces the bind and raises an exception for wrong credentials.
                    entry.UsePropertyCache = false;
                    entry.InvokeGet("sAMAccountName");
                }
                return true;
            }
            catch
            {
                tracer_.Warning("Cannot authenticate user {0} in {1}", username, rootPath);
            }

            return false;
        }
        #endregion
    }
}
