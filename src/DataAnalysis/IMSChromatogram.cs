namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A chromatogram extracted from mass spectra.
    /// </summary>
    public interface IMSChromatogram
    {
        IChromDescription Description { get; }
        IXYProcessingHistory XYProcessingHistory { get; }
    }
}
