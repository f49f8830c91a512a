// Stand-in for the plot-control library's qualitative plot control (not this project's code).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control holding a spectrum plot (its first child control). A spectrum with a
    /// library search hit is shown in three pane rows: the spectrum, the difference to the
    /// library spectrum (row 1) and the library spectrum (row 2).
    /// </summary>
    public class QualPlotControl : Control, IQualPlotControlBase, ISpectrumDifferenecePlot, IUIUpdateDisplay
    {
        /// <summary>
        /// Peaks of the two spectra closer than this (in x) are taken as the same peak.
        /// </summary>
        private const double MatchTolerance = 0.5;

        private SpectrumUIUpdateDisplay m_Display;

        public QualPlotControl()
        {
            m_Display = new SpectrumUIUpdateDisplay();
            m_Display.Dock = DockStyle.Fill;
            Controls.Add(m_Display);
        }

        public LinePreference LinePreference
        {
            get { return m_Display.LinePreference; }
            set { m_Display.LinePreference = value; }
        }

        public Color SelectedPaneBorderColor
        {
            get { return m_Display.SelectedPaneBorderColor; }
            set { m_Display.SelectedPaneBorderColor = value; }
        }

        public Color PeakStartEndTickMarkColor { get; set; }

        public bool ShowGridlines
        {
            get { return m_Display.ShowGridlines; }
            set { m_Display.ShowGridlines = value; }
        }

        public bool VerticalPeakLabels
        {
            get { return m_Display.VerticalPeakLabels; }
            set { m_Display.VerticalPeakLabels = value; }
        }

        public bool ShowPeakLabelsForAllSeries
        {
            get { return m_Display.ShowPeakLabelsForAllSeries; }
            set { m_Display.ShowPeakLabelsForAllSeries = value; }
        }

        public PeakLabelMode PeakLabelMode { get; set; }

        /// <summary>
        /// Shows the item (or the query spectrum when there is no item), the difference of the
        /// query and library spectra, each scaled to a highest peak of 100, and the library
        /// spectrum.
        /// </summary>
        public void ShowSpectralDifference(IDataItem dataItem, ISpectrum librarySpectrum, ISpectrum querySpectrum)
        {
            IPlotPoints library = librarySpectrum as IPlotPoints;
            IPlotPoints query = querySpectrum as IPlotPoints;
            PlotSeries difference = new PlotSeries(Difference(query, library), Color.Black, "Difference (target - library)", true);
            PlotSeries libraryRow = new PlotSeries(library, Color.Red, UIUpdateDisplayPlotControlBase.TitleOf(librarySpectrum, null), true);
            if (dataItem == null)
            {
                PlotSeries queryRow = new PlotSeries(query, Color.Blue, UIUpdateDisplayPlotControlBase.TitleOf(querySpectrum, null), true);
                m_Display.SetExtraRows(queryRow, difference, libraryRow);
            }
            else
            {
                m_Display.AddItem(dataItem, true);
                m_Display.SetExtraRows(difference, libraryRow);
            }
        }

        /// <summary>
        /// Adds the item to the spectrum plot; when its spectrum holds a library search result,
        /// the difference to the best hit is shown as well.
        /// </summary>
        public void AddItem(IDataItem iDataItem, bool initiatedHere)
        {
            IFXData data = iDataItem.DataObj as IFXData;
            ISpectralLibrarySearchResult search = data == null || data.ResultList == null ? null :
                data.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult)) as ISpectralLibrarySearchResult;
            ISpectralLibrarySearchHit hit = search == null ? null : search.GetBest();
            if (hit != null)
            {
                ShowSpectralDifference(iDataItem, hit.LibrarySpectrum, hit.TargetSpectrum);
            }
            else
            {
                m_Display.AddItem(iDataItem, initiatedHere);
            }
        }

        public void DeleteItem(IDataItem iDataItem)
        {
            m_Display.DeleteItem(iDataItem);
            m_Display.SetExtraRows();
        }

        public void Pause()
        {
            m_Display.Pause();
        }

        public void Resume()
        {
            m_Display.Resume();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            m_Display.Size = ClientSize;
        }

        /// <summary>
        /// Query minus library, both scaled to a highest peak of 100; peaks within MatchTolerance
        /// are paired, unpaired peaks count against zero.
        /// </summary>
        private static IPlotPoints Difference(IPlotPoints query, IPlotPoints library)
        {
            SortedDictionary<double, double> result = new SortedDictionary<double, double>();
            double[] libX = library == null ? new double[0] : library.XValues;
            double[] libY = Scaled(library);
            bool[] paired = new bool[libY.Length];
            if (query != null)
            {
                double[] qY = Scaled(query);
                for (int i = 0; i < qY.Length; i++)
                {
                    double x = query.XValues[i];
                    int best = -1;
                    for (int j = 0; j < libY.Length; j++)
                    {
                        if (!paired[j] && Math.Abs(libX[j] - x) <= MatchTolerance && (best < 0 || Math.Abs(libX[j] - x) < Math.Abs(libX[best] - x)))
                        {
                            best = j;
                        }
                    }
                    double libValue = 0;
                    if (best >= 0)
                    {
                        paired[best] = true;
                        libValue = libY[best];
                    }
                    result[x] = (result.ContainsKey(x) ? result[x] : 0) + qY[i] - libValue;
                }
            }
            for (int j = 0; j < libY.Length; j++)
            {
                if (!paired[j])
                {
                    result[libX[j]] = (result.ContainsKey(libX[j]) ? result[libX[j]] : 0) - libY[j];
                }
            }
            return new PlotPoints(new List<double>(result.Keys).ToArray(), new List<double>(result.Values).ToArray());
        }

        private static double[] Scaled(IPlotPoints points)
        {
            if (points == null)
            {
                return new double[0];
            }
            double[] ys = points.YValues;
            int count = Math.Min(ys.Length, points.XValues.Length);
            double max = 0;
            for (int i = 0; i < count; i++)
            {
                max = Math.Max(max, Math.Abs(ys[i]));
            }
            double[] scaled = new double[count];
            for (int i = 0; i < count; i++)
            {
                scaled[i] = max > 0 ? ys[i] * 100 / max : 0;
            }
            return scaled;
        }
    }
}
