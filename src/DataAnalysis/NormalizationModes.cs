namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How overlaid plots are normalized.
    /// </summary>
    public enum NormalizationModes
    {
        Max,
        Summation,
        ToEach,
        ToFirst
    }
}
