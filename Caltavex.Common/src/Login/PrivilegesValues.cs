namespace Caltavex.Common.Login
{
    /// <summary>The resources console rights are given on.</summary>
    public static class PrivilegesValues
    {
        /// <summary>The policies.</summary>
        public const string policies = "policies";
        /// <summary>The global policy.</summary>
        public const string globalPolicy = "globalPolicy";
        /// <summary>The clients (endpoints).</summary>
        public const string clients = "clients";
        /// <summary>The logs.</summary>
        public const string logs = "logs";
        /// <summary>The administration settings.</summary>
        public const string administration = "administration";
    }
}
