namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A chromatogram peak.
    /// </summary>
    public interface IChromPeak : IPeak
    {
        double StartX { get; }
        double EndX { get; }
    }
}
