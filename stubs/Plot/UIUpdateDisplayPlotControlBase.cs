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
    /// A plot control that keeps the data items added to it and shows them in panes: one pane
    /// row per item, or all items in pane [0,0] when PaneMode is SinglePane (Overlay). Each
    /// item's points are read through IPlotPoints from its DataObj and drawn in the line colour
    /// of its plot preferences (the override named by OverridePlotPreferencesKey when the item
    /// has one).
    /// </summary>
    public class UIUpdateDisplayPlotControlBase : Control, IUIUpdateDisplay, ISupportInitialize
    {
        private static readonly Color[] s_DefaultColors = { Color.Blue, Color.Red, Color.Green, Color.Magenta, Color.DarkOrange, Color.Teal };

        private List<IDataItem> m_Items = new List<IDataItem>();
        private Dictionary<IDataItem, double[]> m_XZoom = new Dictionary<IDataItem, double[]>();
        private Dictionary<IDataItem, double[]> m_YZoom = new Dictionary<IDataItem, double[]>();
        private List<PlotSeries> m_ExtraRows = new List<PlotSeries>();
        private List<string> m_VisibleSymbolKeys = new List<string>();
        private PaneCollection m_Panes;
        private int m_PauseCount;
        private int m_SelectedRow = -1;

        public UIUpdateDisplayPlotControlBase()
        {
            m_Panes = new PaneCollection(this);
        }

        public PaneCollection Panes
        {
            get { return m_Panes; }
        }

        public PaneMode PaneMode { get; set; }
        public bool ListModeSupported { get; set; }
        public short NumColumnsPerPage { get; set; }

        /// <summary>
        /// Pane rows shown on one page (each pane gets the control height divided by it); 0 fits
        /// all rows into the control.
        /// </summary>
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

        /// <summary>
        /// Adds an item in a new pane row (or to the overlay) and selects its pane.
        /// </summary>
        public void AddItem(IDataItem iDataItem, bool initiatedHere)
        {
            if (!m_Items.Contains(iDataItem))
            {
                m_Items.Add(iDataItem);
            }
            m_SelectedRow = PaneMode == PaneMode.SinglePane ? 0 : m_Items.IndexOf(iDataItem);
            Redraw();
        }

        public void DeleteItem(IDataItem iDataItem)
        {
            m_Items.Remove(iDataItem);
            m_XZoom.Remove(iDataItem);
            m_YZoom.Remove(iDataItem);
            Redraw();
        }

        /// <summary>
        /// Stops redrawing until as many Resume calls are made.
        /// </summary>
        public void Pause()
        {
            m_PauseCount++;
        }

        public void Resume()
        {
            if (m_PauseCount > 0)
            {
                m_PauseCount--;
            }
            Redraw();
        }

        public void BeginInit()
        {
            Pause();
        }

        public void EndInit()
        {
            Resume();
        }

        public void SetVisibleSymbolKeys(List<string> symbolKeys)
        {
            m_VisibleSymbolKeys = new List<string>(symbolKeys);
        }

        /// <summary>
        /// Zooms an item's x (xRange true) or y axis to the zoom range of its plot preferences.
        /// </summary>
        public void ChangeZoomRange(bool xRange, IDataItem dataItem)
        {
            IPlotPreferences prefs = PreferencesOf(dataItem) as IPlotPreferences;
            IRange range = prefs == null ? null : (xRange ? prefs.XZoomRange : prefs.YZoomRange);
            Dictionary<IDataItem, double[]> zoom = xRange ? m_XZoom : m_YZoom;
            if (range == null || range.IsEmpty())
            {
                zoom.Remove(dataItem);
            }
            else
            {
                zoom[dataItem] = new double[] { Math.Min(range.Start, range.End), Math.Max(range.Start, range.End) };
            }
            Redraw();
        }

        public void UnselectAllPanes()
        {
            m_SelectedRow = -1;
            Redraw();
        }

        /// <summary>
        /// Drops the zoom of one axis of every item, so the axis scales to the data.
        /// </summary>
        public void Autoscale(PlotAutoscaleMode mode)
        {
            (mode == PlotAutoscaleMode.AutoscaleX ? m_XZoom : m_YZoom).Clear();
            Redraw();
        }

        /// <summary>
        /// The number of pane rows the shown items and extra rows need.
        /// </summary>
        internal int ItemRowCount
        {
            get
            {
                int itemRows = VisibleItems().Count;
                if (PaneMode == PaneMode.SinglePane)
                {
                    itemRows = Math.Min(itemRows, 1);
                }
                return itemRows + m_ExtraRows.Count;
            }
        }

        internal int SelectedRow
        {
            get { return m_SelectedRow; }
        }

        /// <summary>
        /// Sets the rows shown below the item rows (computed lines such as a difference spectrum).
        /// </summary>
        internal void SetExtraRows(params PlotSeries[] rows)
        {
            m_ExtraRows = new List<PlotSeries>(rows);
            Redraw();
        }

        /// <summary>
        /// The lines of one pane row.
        /// </summary>
        internal List<PlotSeries> SeriesOfRow(int row)
        {
            List<IDataItem> items = VisibleItems();
            List<PlotSeries> series = new List<PlotSeries>();
            int itemRows = PaneMode == PaneMode.SinglePane ? Math.Min(items.Count, 1) : items.Count;
            if (row < itemRows)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (PaneMode == PaneMode.SinglePane || i == row)
                    {
                        series.Add(SeriesOf(items[i], m_Items.IndexOf(items[i])));
                    }
                }
            }
            else if (row - itemRows < m_ExtraRows.Count)
            {
                series.Add(m_ExtraRows[row - itemRows]);
            }
            return series;
        }

        /// <summary>
        /// The title of a pane row: the custom title when shown, otherwise the titles of its lines.
        /// </summary>
        internal string TitleOfRow(List<PlotSeries> series)
        {
            if (ShowCustomTitle)
            {
                return CustomTitle ?? string.Empty;
            }
            List<string> titles = new List<string>();
            foreach (PlotSeries s in series)
            {
                if (!string.IsNullOrEmpty(s.Label))
                {
                    titles.Add(AdjustTitle(s.Label));
                }
            }
            return string.Join("; ", titles.ToArray());
        }

        /// <summary>
        /// The title shown for a line's label.
        /// </summary>
        protected virtual string AdjustTitle(string title)
        {
            return title;
        }

        /// <summary>
        /// True when the control draws its items as sticks (spectra), false for lines
        /// (chromatograms).
        /// </summary>
        protected virtual bool DrawsSticks
        {
            get { return true; }
        }

        /// <summary>
        /// True when the control draws every second item mirrored about the x axis.
        /// </summary>
        protected virtual bool MirrorsItems
        {
            get { return false; }
        }

        /// <summary>
        /// The item's plot preferences: its override under OverridePlotPreferencesKey when set,
        /// otherwise its display preferences.
        /// </summary>
        internal IDisplayPreferences PreferencesOf(IDataItem item)
        {
            IDisplayPreferences prefs;
            if (OverridePlotPreferencesKey != null && item.DisplayPreferencesOverrides != null &&
                item.DisplayPreferencesOverrides.TryGetValue(OverridePlotPreferencesKey, out prefs))
            {
                return prefs;
            }
            return item.DisplayPreferences;
        }

        /// <summary>
        /// A line's colour: the line definition of its preferences, else one of a few defaults by
        /// its position.
        /// </summary>
        internal static Color LineColorOf(IDisplayPreferences prefs, int index)
        {
            PlotPreferences plotPrefs = prefs as PlotPreferences;
            if (plotPrefs != null && plotPrefs.LineDefinition != null)
            {
                return plotPrefs.LineDefinition.Color;
            }
            return s_DefaultColors[index % s_DefaultColors.Length];
        }

        /// <summary>
        /// A line's label: the title of its x/y data, else the description of its preferences.
        /// </summary>
        internal static string TitleOf(object data, IDisplayPreferences prefs)
        {
            IFXData fxData = data as IFXData;
            if (fxData != null && !string.IsNullOrEmpty(fxData.Title))
            {
                return fxData.Title;
            }
            return prefs == null ? string.Empty : prefs.Description;
        }

        private PlotSeries SeriesOf(IDataItem item, int index)
        {
            IDisplayPreferences prefs = PreferencesOf(item);
            PlotSeries series = new PlotSeries(item.DataObj as IPlotPoints, LineColorOf(prefs, index), TitleOf(item.DataObj, prefs), DrawsSticks);
            double[] range;
            series.XRange = m_XZoom.TryGetValue(item, out range) ? range : null;
            series.YRange = m_YZoom.TryGetValue(item, out range) ? range : null;
            series.Mirrored = MirrorsItems && index % 2 == 1;
            return series;
        }

        private List<IDataItem> VisibleItems()
        {
            return m_Items.FindAll(delegate(IDataItem item)
            {
                IDisplayPreferences prefs = PreferencesOf(item);
                return prefs == null || prefs.Exhibit;
            });
        }

        private void Redraw()
        {
            if (m_PauseCount == 0)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Draws the pane rows one under the other.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int rows = Math.Max(1, m_Panes.RowCount);
            for (int row = 0; row < rows; row++)
            {
                Pane pane = m_Panes[row, 0];
                pane.DrawTo(e.Graphics, 0, row * pane.Height, pane.Width, pane.Height);
            }
        }
    }
}
