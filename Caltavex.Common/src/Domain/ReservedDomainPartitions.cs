namespace Caltavex.Common.Domain
{
    /// <summary>The domain partitions every server has.</summary>
    public static class ReservedDomainPartitions
    {
        /// <summary>The whole directory (no container restriction).</summary>
        public const string DOMAIN = "00000000-0000-0000-0000-000000000001";
    }
}
