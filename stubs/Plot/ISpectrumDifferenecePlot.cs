// Stand-in for the plot-control library's spectrum difference plot interface (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot that shows a spectrum, a library spectrum and their difference.
    /// </summary>
    public interface ISpectrumDifferenecePlot
    {
        void ShowSpectralDifference(IDataItem dataItem, ISpectrum librarySpectrum, ISpectrum querySpectrum);
    }
}
