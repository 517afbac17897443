namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Tests of <see cref="PredicateUtils.CreateBitMaskPredicate"/> on "column AND mask".
    /// </summary>
    public enum BitMaskOperators
    {
        Not_Equals_Zero,
    }
}
