// Stand-in for the spectral-peak package's charge-state assignment settings (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis.MsPeak
{
    public interface IPSetChargeStateAssignment
    {
    }
}
