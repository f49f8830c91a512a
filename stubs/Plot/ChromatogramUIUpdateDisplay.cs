// Stand-in for the plot-control library's chromatogram plot control (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control for chromatograms: draws its items as lines.
    /// </summary>
    public class ChromatogramUIUpdateDisplay : UIUpdateDisplayPlotControlBase
    {
        protected override bool DrawsSticks
        {
            get { return false; }
        }
    }
}
