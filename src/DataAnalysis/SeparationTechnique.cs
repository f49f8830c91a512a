namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How the sample of a data file was separated before detection.
    /// </summary>
    public enum SeparationTechnique
    {
        Unknown,
        Infusion,
        Chromatography
    }
}
