namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How a data item query condition compares an attribute with its value.
    /// </summary>
    public enum CompareOptions
    {
        Equals,
        Equal = Equals,
        StrEqual,
        NotEqualTo,
        InList,
        Least
    }
}
