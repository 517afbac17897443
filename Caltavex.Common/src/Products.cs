namespace Caltavex.Common
{
    /// <summary>The products a client install folder is made for.</summary>
    public enum Products
    {
        /// <summary>The endpoint agent.</summary>
        TLM,
        /// <summary>The gateway.</summary>
        WG,
        /// <summary>The removable-media protector.</summary>
        RP
    }
}
