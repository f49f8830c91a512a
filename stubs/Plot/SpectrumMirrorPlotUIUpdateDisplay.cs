// Stand-in for the plot-control library's mirror spectrum plot control (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control that shows spectra mirrored about the x axis.
    /// </summary>
    public class SpectrumMirrorPlotUIUpdateDisplay : UIUpdateDisplayPlotControlBase
    {
        public string SuffixToRemoveFromTitle { get; set; }
        public bool ShowXAxisLine { get; set; }
    }
}
