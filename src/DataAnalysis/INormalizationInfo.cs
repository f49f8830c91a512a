namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How x/y data is normalized.
    /// </summary>
    public interface INormalizationInfo
    {
        NormalizationModes NormalizationMode { get; }
        IRange XNormalizationRange { get; }
    }
}
