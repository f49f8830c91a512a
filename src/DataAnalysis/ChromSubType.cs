namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The sub-kind of a chromatogram; None for an ordinary one.
    /// </summary>
    public enum ChromSubType
    {
        None,
        ExtractedAllMasses
    }
}
