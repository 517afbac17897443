using System;

namespace Caltavex.Common.Domain
{
    /// <summary>
    /// What a host search of the console asks the server for: the containers (path keys) to
    /// search under, what to match on, the kind of hosts, and which statuses to keep.
    /// </summary>
    [Serializable]
    public class DnPkHostInfoSearchOptions
    {
        /// <summary>Searches the hosts under the given containers.</summary>
        public DnPkHostInfoSearchOptions(uint[] dnPks, SearchByType searchBy, HostSearchType hostType)
        {
            DnPks = dnPks;
            SearchBy = searchBy;
            HostType = hostType;
            Served = true;
            Unserved = true;
            Blocked = true;
        }

        /// <summary>The keys of the containers searched.</summary>
        public uint[] DnPks { get; set; }

        /// <summary>What the search matches on.</summary>
        public SearchByType SearchBy { get; set; }

        /// <summary>The kind of hosts returned.</summary>
        public HostSearchType HostType { get; set; }

        /// <summary>Whether served hosts are returned.</summary>
        public bool Served { get; set; }

        /// <summary>Whether hosts not served are returned.</summary>
        public bool Unserved { get; set; }

        /// <summary>Whether blocked hosts are returned.</summary>
        public bool Blocked { get; set; }

        /// <summary>Which status the search filters on.</summary>
        public SearchOptions SearchOption { get; set; }

        /// <summary>The endpoint status kept when <see cref="SearchOption"/> is <see cref="SearchOptions.EndpointStatus"/>.</summary>
        public EndpointStatuses EndpointStatus { get; set; }

        /// <summary>The authentication status searched for (with <see cref="SearchOptions.AuthenticationStatus"/>).</summary>
        public Policy.AuthenticationStatus AuthenticationStatus { get; set; }

        /// <summary>The encryption status searched for (with <see cref="SearchOptions.Encrypted"/>).</summary>
        public EncryptionStatus EncryptionStatus { get; set; }
    }
}
