namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The order in which the most significant peaks are picked.
    /// </summary>
    public enum SignificantPeaks
    {
        HighestFirst,
        MostPositive
    }
}
