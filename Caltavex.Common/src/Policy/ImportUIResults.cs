namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The choice made when an imported policy or definition collides with an existing one.
    /// </summary>
    public enum ImportUIResults
    {
        Skip = 0,
        Overwrite = 1,
        NextOverride = 2,
        StopAndImportFinish = 3,
        NoUIWantTheBigDogCoat = 4,
        NameResults = 5,
        RarityResults = 6
    }
}
