using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// A technician allowed to service encrypted computers: a domain account (name and SID) or a
    /// local account (name). Technicians are equal when they are the same account.
    /// </summary>
    [Serializable]
    public class Technician
    {
        private readonly string name_;
        private readonly string sid_;

        private Technician(string name, string sid)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            name_ = name;
            sid_ = sid;
        }

        /// <summary>A domain account technician.</summary>
        public static Technician DomainTechnician(string name, string sid)
        {
            if (string.IsNullOrEmpty(sid)) throw new ArgumentNullException("sid");
            return new Technician(name, sid);
        }

        /// <summary>A local account technician.</summary>
        public static Technician LocalTechnician(string name)
        {
            return new Technician(name, null);
        }

        /// <summary>The account name.</summary>
        public string Name
        {
            get { return name_; }
        }

        /// <summary>The SID of a domain account; null for a local account.</summary>
        public string Sid
        {
            get { return sid_; }
        }

        /// <summary>Whether the technician is a domain account.</summary>
        public bool IsDomainTechnician
        {
            get { return sid_ != null; }
        }

        /// <summary>Domain accounts are equal by SID, local accounts by name (ignoring case).</summary>
        public override bool Equals(object obj)
        {
            Technician other = obj as Technician;
            if (other == null || other.IsDomainTechnician != IsDomainTechnician)
            {
                return false;
            }
            return IsDomainTechnician ? string.Equals(other.sid_, sid_, StringComparison.OrdinalIgnoreCase)
                : string.Equals(other.name_, name_, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The hash of the SID or name.</summary>
        public override int GetHashCode()
        {
            return (sid_ ?? name_).ToUpperInvariant().GetHashCode();
        }

        /// <summary>The account name.</summary>
        public override string ToString()
        {
            return name_;
        }
    }
}
