/*
 * Gives a chromatogram's description, peak list and noise result, all read-only.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A chromatogram.
    /// </summary>
    public interface IChromatogram
    {
        IChromDescription Description { get; }
        IPeakList PeakList { get; }
        INoiseResult NoiseResult { get; }
    }
}
