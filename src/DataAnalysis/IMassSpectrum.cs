/*
 * Adds to a spectrum its peak list, results, limits, title, a manufactured flag and the recorded
 * instrument actuals.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A mass spectrum.
    /// </summary>
    public interface IMassSpectrum : ISpectrum
    {
        IPeakList PeakList { get; }
        IResultList ResultList { get; }
        IFXDataLimits Limits { get; }
        string Title { get; }
        bool Manufactured { get; }
        IMSActualsInfo MSActualsInfo { get; }
    }
}
