// Stand-in for the plot-control library's qualitative plot control interface (not this project's code).
using System.Drawing;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The look of a qualitative plot control.
    /// </summary>
    public interface IQualPlotControlBase
    {
        LinePreference LinePreference { get; set; }
        Color SelectedPaneBorderColor { get; set; }
        Color PeakStartEndTickMarkColor { get; set; }
        bool ShowGridlines { get; set; }
        Font Font { get; set; }
        bool VerticalPeakLabels { get; set; }
        bool ShowPeakLabelsForAllSeries { get; set; }
        PeakLabelMode PeakLabelMode { get; set; }
    }
}
