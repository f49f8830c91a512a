namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The MS level a chromatogram is extracted from.
    /// </summary>
    public enum MSLevel
    {
        All,
        MS1,
        MS2
    }
}
