// Stand-in for the plot-control library's spectrum plot control (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control for spectra: draws its items as sticks.
    /// </summary>
    public class SpectrumUIUpdateDisplay : UIUpdateDisplayPlotControlBase
    {
        /// <summary>
        /// The width of the frame around the panes (stored only).
        /// </summary>
        public int BorderWidth { get; set; }
    }
}
