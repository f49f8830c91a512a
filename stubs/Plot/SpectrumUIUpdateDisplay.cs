// Stand-in for the plot-control library's spectrum plot control (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control for spectra.
    /// </summary>
    public class SpectrumUIUpdateDisplay : UIUpdateDisplayPlotControlBase
    {
        public int BorderWidth { get; set; }
    }
}
