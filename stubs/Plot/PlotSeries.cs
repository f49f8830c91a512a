// Stand-in glue for the plot-control library (not this project's code): one drawn line of a
// pane, built from a data item or computed by the plot control.
using System.Drawing;

namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// The points of one line of a pane, with its colour, label and zoom ranges.
    /// </summary>
    internal class PlotSeries
    {
        private IPlotPoints m_Points;
        private Color m_Color;
        private string m_Label;
        private bool m_Sticks;

        public PlotSeries(IPlotPoints points, Color color, string label, bool sticks)
        {
            m_Points = points;
            m_Color = color;
            m_Label = label;
            m_Sticks = sticks;
        }

        /// <summary>
        /// The points; null when the data object holds none.
        /// </summary>
        public IPlotPoints Points
        {
            get { return m_Points; }
        }

        public Color Color
        {
            get { return m_Color; }
        }

        public string Label
        {
            get { return m_Label; }
        }

        /// <summary>
        /// True for spectra (drawn as sticks), false for chromatograms (drawn as lines).
        /// </summary>
        public bool Sticks
        {
            get { return m_Sticks; }
        }

        /// <summary>
        /// The x zoom range as {start, end}; null to scale to the data.
        /// </summary>
        public double[] XRange { get; set; }

        /// <summary>
        /// The y zoom range as {start, end}; null to scale to the data.
        /// </summary>
        public double[] YRange { get; set; }

        /// <summary>
        /// True when the line is drawn upside down (mirror plots).
        /// </summary>
        public bool Mirrored { get; set; }
    }
}
