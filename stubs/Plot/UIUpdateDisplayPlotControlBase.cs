// Stand-in for the plot-control library's plot control (not this project's code).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control that shows data items in panes.
    /// </summary>
    public class UIUpdateDisplayPlotControlBase : Control, IUIUpdateDisplay, ISupportInitialize
    {
        public PaneCollection Panes
        {
            get { throw new NotImplementedException(); }
        }

        public PaneMode PaneMode { get; set; }
        public bool ListModeSupported { get; set; }
        public short NumColumnsPerPage { get; set; }
        public short NumRowsPerPage { get; set; }
        public Color SelectedPaneBorderColor { get; set; }
        public bool ShowGridlines { get; set; }
        public LinePreference LinePreference { get; set; }
        public string OverridePlotPreferencesKey { get; set; }
        public bool DrawHighlightedPeakMarker { get; set; }
        public int TopPlot { get; set; }
        public bool VerticalPeakLabels { get; set; }
        public bool ShowLegend { get; set; }
        public bool ShowCustomTitle { get; set; }
        public string CustomTitle { get; set; }
        public bool ShowPeakLabelsForAllSeries { get; set; }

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

        public void BeginInit()
        {
            throw new NotImplementedException();
        }

        public void EndInit()
        {
            throw new NotImplementedException();
        }

        public void SetVisibleSymbolKeys(List<string> symbolKeys)
        {
            throw new NotImplementedException();
        }

        public void ChangeZoomRange(bool xRange, IDataItem dataItem)
        {
            throw new NotImplementedException();
        }

        public void UnselectAllPanes()
        {
            throw new NotImplementedException();
        }

        public void Autoscale(PlotAutoscaleMode mode)
        {
            throw new NotImplementedException();
        }
    }
}
