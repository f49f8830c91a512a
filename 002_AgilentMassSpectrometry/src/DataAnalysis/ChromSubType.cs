namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The sub-kind of a chromatogram.
    /// </summary>
    public enum ChromSubType
    {
        ExtractedAllMasses
    }
}
