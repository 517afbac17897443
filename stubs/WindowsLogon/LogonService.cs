// Stand-in for the Windows logon (advapi32's LogonUser and the LSA's account and SID lookups):
// these machines have no Windows accounts, so the accounts and groups are those listed in
// windowslogon.xml beside this assembly. A logon checks the user's password and gives him the
// groups listed for him; an account of domain "." is one of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Xml;

namespace WindowsLogon
{
    /// <summary>
    /// Logs accounts on and looks their names and SIDs up, from windowslogon.xml.
    /// </summary>
    public static class LogonService
    {
        private const string ACCOUNTS_FILE_ = "windowslogon.xml";
        private const string LOCAL_DOMAIN_ = ".";

        /// <summary>
        /// Logs the user on: his identity, with the groups listed for him, or null when the
        /// account is unknown or the password wrong.
        /// </summary>
        public static WindowsIdentity LogonUser(string user, string domain, string password)
        {
            XmlDocument accounts = Load_();
            foreach (XmlElement account in accounts.DocumentElement.SelectNodes("user"))
            {
                if (string.Equals(account.GetAttribute("name"), user, StringComparison.OrdinalIgnoreCase) &&
                    IsDomain_(account.GetAttribute("domain"), domain) &&
                    account.GetAttribute("password") == password)
                {
                    List<string> groups = new List<string>();
                    foreach (XmlElement member in account.SelectNodes("member"))
                    {
                        groups.Add(member.GetAttribute("group"));
                    }
                    return new LogonIdentity(AccountName_(account), groups, Sids_(accounts, groups));
                }
            }
            return null;
        }

        /// <summary>
        /// The name ("domain\name") of the account or group of the SID; null when none has it.
        /// </summary>
        public static string LookupAccountSid(string sid)
        {
            foreach (XmlElement account in Load_().DocumentElement.SelectNodes("user|group"))
            {
                if (string.Equals(account.GetAttribute("sid"), sid, StringComparison.OrdinalIgnoreCase))
                {
                    return AccountName_(account);
                }
            }
            return null;
        }

        /// <summary>
        /// The SID of the account or group of the name ("domain\name", or "name" for one of this
        /// machine); null when none has it.
        /// </summary>
        public static string LookupAccountName(string name)
        {
            foreach (XmlElement account in Load_().DocumentElement.SelectNodes("user|group"))
            {
                string accountName = AccountName_(account);
                if (string.Equals(accountName, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(accountName, Environment.MachineName + "\\" + name, StringComparison.OrdinalIgnoreCase))
                {
                    return account.GetAttribute("sid");
                }
            }
            return null;
        }

        /// <summary>
        /// The names of all groups.
        /// </summary>
        public static string[] GetGroupNames()
        {
            List<string> names = new List<string>();
            foreach (XmlElement group in Load_().DocumentElement.SelectNodes("group"))
            {
                names.Add(AccountName_(group));
            }
            return names.ToArray();
        }

        /// <summary>
        /// The principal of an identity: for one this logon gave, a principal in the groups listed
        /// for the user; else Windows' own.
        /// </summary>
        public static WindowsPrincipal GetPrincipal(WindowsIdentity identity)
        {
            LogonIdentity logonIdentity = identity as LogonIdentity;
            return logonIdentity == null ? new WindowsPrincipal(identity) : new LogonPrincipal(logonIdentity);
        }

        private static XmlDocument Load_()
        {
            string folder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            XmlDocument accounts = new XmlDocument();
            accounts.XmlResolver = null;
            accounts.Load(Path.Combine(folder, ACCOUNTS_FILE_));
            return accounts;
        }

        private static bool IsDomain_(string accountDomain, string domain)
        {
            if (accountDomain == LOCAL_DOMAIN_)
            {
                return string.IsNullOrEmpty(domain) || domain == LOCAL_DOMAIN_ ||
                       string.Equals(domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
            }
            return string.Equals(accountDomain, domain, StringComparison.OrdinalIgnoreCase);
        }

        private static string AccountName_(XmlElement account)
        {
            string domain = account.GetAttribute("domain");
            string name = account.GetAttribute("name");
            if (domain == LOCAL_DOMAIN_)
            {
                return Environment.MachineName + "\\" + name;
            }
            return domain.Length == 0 ? name : domain + "\\" + name;
        }

        private static List<string> Sids_(XmlDocument accounts, List<string> groups)
        {
            List<string> sids = new List<string>();
            foreach (XmlElement group in accounts.DocumentElement.SelectNodes("group"))
            {
                if (groups.Exists(delegate(string name) { return string.Equals(name, AccountName_(group), StringComparison.OrdinalIgnoreCase); }))
                {
                    sids.Add(group.GetAttribute("sid"));
                }
            }
            return sids;
        }
    }

    /// <summary>
    /// The identity of a user this logon logged on, with his groups.
    /// </summary>
    public class LogonIdentity : WindowsIdentity
    {
        private readonly string name_;

        /// <summary>
        /// The user of the name, in the groups of the names and SIDs.
        /// </summary>
        public LogonIdentity(string name, IList<string> groupNames, IList<string> groupSids)
            : base(WindowsIdentity.GetCurrent().Token)
        {
            name_ = name;
            GroupNames = new List<string>(groupNames);
            GroupSids = new List<string>(groupSids);
        }

        /// <summary>"domain\name" of the user.</summary>
        public override string Name
        {
            get { return name_; }
        }

        /// <summary>Always true: the password was checked.</summary>
        public override bool IsAuthenticated
        {
            get { return true; }
        }

        /// <summary>The names of the user's groups.</summary>
        public IList<string> GroupNames { get; private set; }

        /// <summary>The SIDs of the user's groups.</summary>
        public IList<string> GroupSids { get; private set; }
    }

    /// <summary>
    /// A principal in the groups its logon identity lists.
    /// </summary>
    public class LogonPrincipal : WindowsPrincipal
    {
        private readonly LogonIdentity identity_;

        /// <summary>The principal of the identity.</summary>
        public LogonPrincipal(LogonIdentity identity) : base(identity)
        {
            identity_ = identity;
        }

        /// <summary>Whether the user is in the group of the name.</summary>
        public override bool IsInRole(string role)
        {
            foreach (string group in identity_.GroupNames)
            {
                if (string.Equals(group, role, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Whether the user is in the built-in group (SID S-1-5-32-role).</summary>
        public override bool IsInRole(WindowsBuiltInRole role)
        {
            return identity_.GroupSids.Contains("S-1-5-32-" + (int)role);
        }
    }
}
