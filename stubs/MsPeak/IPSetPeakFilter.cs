// Stand-in for the spectral-peak package's peak filter settings (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis.MsPeak
{
    public interface IPSetPeakFilter
    {
    }
}
