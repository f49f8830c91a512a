// Stand-in for the spectral-peak package's TOF peak finder settings (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis.MsPeak
{
    public interface IPSetTofPeakFinder
    {
    }
}
