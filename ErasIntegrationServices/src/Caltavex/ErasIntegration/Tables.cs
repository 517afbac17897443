namespace Caltavex.ErasIntegration
{
    /// <summary>
    /// Server database tables the ERAS integration reads; a member's name is the table's name.
    /// </summary>
    public enum Tables
    {
        /// <summary>The hosts listed with their ERAS profiles.</summary>
        Hosts,

        /// <summary>The computers whose ERAS profiles are synchronized.</summary>
        COMPUTERMODEL,
    }
}
