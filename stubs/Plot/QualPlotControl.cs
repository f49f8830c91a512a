// Stand-in for the plot-control library's qualitative plot control (not this project's code).
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control holding a spectrum plot (its first child control) that shows a spectrum,
    /// its library spectrum and their difference.
    /// </summary>
    public class QualPlotControl : Control, IQualPlotControlBase, ISpectrumDifferenecePlot, IUIUpdateDisplay
    {
        public QualPlotControl()
        {
            throw new NotImplementedException();
        }

        public LinePreference LinePreference { get; set; }
        public Color SelectedPaneBorderColor { get; set; }
        public Color PeakStartEndTickMarkColor { get; set; }
        public bool ShowGridlines { get; set; }
        public bool VerticalPeakLabels { get; set; }
        public bool ShowPeakLabelsForAllSeries { get; set; }
        public PeakLabelMode PeakLabelMode { get; set; }

        public void ShowSpectralDifference(IDataItem dataItem, ISpectrum librarySpectrum, ISpectrum querySpectrum)
        {
            throw new NotImplementedException();
        }

        public void AddItem(IDataItem iDataItem, bool initiatedHere)
        {
            throw new NotImplementedException();
        }

        public void DeleteItem(IDataItem iDataItem)
        {
            throw new NotImplementedException();
        }

        public void Pause()
        {
            throw new NotImplementedException();
        }

        public void Resume()
        {
            throw new NotImplementedException();
        }
    }
}
