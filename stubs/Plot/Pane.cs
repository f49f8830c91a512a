// Stand-in for the plot-control library's plot pane (not this project's code).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Agilent.MassSpectrometry.DataAnalysis;

namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// One pane of a plot control: draws the axes, the title and the lines of its row.
    /// </summary>
    public class Pane
    {
        private const int TickCount = 5;

        private UIUpdateDisplayPlotControlBase m_Owner;
        private int m_Row;
        private Axis m_AxisY = new Axis();

        internal Pane(UIUpdateDisplayPlotControlBase owner, int row)
        {
            m_Owner = owner;
            m_Row = row;
        }

        /// <summary>
        /// The control width shared by the pane columns.
        /// </summary>
        public int Width
        {
            get { return Math.Max(1, m_Owner.Width / Math.Max(1, m_Owner.Panes.ColumnCount)); }
        }

        /// <summary>
        /// The control height shared by the pane rows of a page.
        /// </summary>
        public int Height
        {
            get
            {
                int rowsPerPage = m_Owner.NumRowsPerPage > 0 ? m_Owner.NumRowsPerPage : Math.Max(1, m_Owner.Panes.RowCount);
                return Math.Max(1, m_Owner.Height / rowsPerPage);
            }
        }

        public Axis AxisY
        {
            get { return m_AxisY; }
        }

        /// <summary>
        /// Draws the pane into the rectangle: background, title, axes with tick labels, optional
        /// grid and zero line, then each line (sticks for spectra, lines for chromatograms) in its
        /// colour, scaled to its zoom ranges or to its data.
        /// </summary>
        public void DrawTo(Graphics g, int left, int top, int width, int height)
        {
            List<PlotSeries> series = m_Owner.SeriesOfRow(m_Row);
            Font font = m_Owner.Font;
            float lineHeight = g.MeasureString("Xg", font).Height;
            using (SolidBrush back = new SolidBrush(m_Owner.BackColor.IsEmpty ? Color.White : m_Owner.BackColor))
            {
                g.FillRectangle(back, left, top, width, height);
            }

            string title = m_Owner.TitleOfRow(series);
            float marginLeft = g.MeasureString("-0.000E+00", font).Width + 4;
            float marginTop = lineHeight * (string.IsNullOrEmpty(title) ? 0.5f : 1.5f);
            RectangleF area = new RectangleF(left + marginLeft, top + marginTop,
                Math.Max(1f, width - marginLeft - 12), Math.Max(1f, height - marginTop - lineHeight * 1.5f));
            g.DrawString(title, font, Brushes.Black, area.Left, top + lineHeight * 0.25f);

            double xMin, xMax, yMin, yMax;
            GetScale(series, out xMin, out xMax, out yMin, out yMax);
            DrawAxes(g, font, area, xMin, xMax, yMin, yMax);

            Region clip = g.Clip;
            g.SetClip(area);
            foreach (PlotSeries s in series)
            {
                DrawSeries(g, s, area, xMin, xMax, yMin, yMax);
            }
            g.Clip = clip;

            if (m_Owner.ShowLegend)
            {
                float y = area.Top + 2;
                foreach (PlotSeries s in series)
                {
                    using (SolidBrush brush = new SolidBrush(s.Color))
                    {
                        SizeF size = g.MeasureString(s.Label, font);
                        g.DrawString(s.Label, font, brush, area.Right - size.Width - 2, y);
                        y += size.Height;
                    }
                }
            }

            if (m_Owner.SelectedRow == m_Row && !m_Owner.SelectedPaneBorderColor.IsEmpty)
            {
                using (Pen border = new Pen(m_Owner.SelectedPaneBorderColor))
                {
                    g.DrawRectangle(border, left, top, width - 1, height - 1);
                }
            }
        }

        /// <summary>
        /// The axis ranges: the union of each line's zoom range, or of its data where it has none
        /// (padded for sticks); the y axis of sticks starts at zero.
        /// </summary>
        private static void GetScale(List<PlotSeries> series, out double xMin, out double xMax, out double yMin, out double yMax)
        {
            xMin = yMin = double.MaxValue;
            xMax = yMax = double.MinValue;
            foreach (PlotSeries s in series)
            {
                double[] xs = s.Points == null ? null : s.Points.XValues;
                double[] ys = s.Points == null ? null : s.Points.YValues;
                int count = xs == null || ys == null ? 0 : Math.Min(xs.Length, ys.Length);
                double[] xRange = s.XRange;
                if (xRange == null && count > 0)
                {
                    xRange = new double[] { double.MaxValue, double.MinValue };
                    for (int i = 0; i < count; i++)
                    {
                        xRange[0] = Math.Min(xRange[0], xs[i]);
                        xRange[1] = Math.Max(xRange[1], xs[i]);
                    }
                    if (s.Sticks)
                    {
                        // sticks at the ends stay clear of the axes
                        double pad = Math.Max((xRange[1] - xRange[0]) * 0.02, 0.5);
                        xRange[0] -= pad;
                        xRange[1] += pad;
                    }
                }
                double[] yRange = s.YRange;
                if (yRange == null && count > 0)
                {
                    yRange = new double[] { s.Sticks ? 0 : double.MaxValue, s.Sticks ? 0 : double.MinValue };
                    for (int i = 0; i < count; i++)
                    {
                        if (xs[i] >= xRange[0] && xs[i] <= xRange[1])
                        {
                            double y = s.Mirrored ? -ys[i] : ys[i];
                            yRange[0] = Math.Min(yRange[0], y);
                            yRange[1] = Math.Max(yRange[1], y);
                        }
                    }
                }
                if (xRange != null)
                {
                    xMin = Math.Min(xMin, xRange[0]);
                    xMax = Math.Max(xMax, xRange[1]);
                }
                if (yRange != null && yRange[0] <= yRange[1])
                {
                    yMin = Math.Min(yMin, yRange[0]);
                    yMax = Math.Max(yMax, yRange[1]);
                }
            }
            Widen(ref xMin, ref xMax);
            Widen(ref yMin, ref yMax);
        }

        private static void Widen(ref double min, ref double max)
        {
            if (min > max)
            {
                min = 0;
                max = 1;
            }
            else if (min == max)
            {
                min -= 0.5;
                max += 0.5;
            }
        }

        private void DrawAxes(Graphics g, Font font, RectangleF area, double xMin, double xMax, double yMin, double yMax)
        {
            for (int i = 0; i <= TickCount; i++)
            {
                float x = area.Left + area.Width * i / TickCount;
                float y = area.Bottom - area.Height * i / TickCount;
                if (m_Owner.ShowGridlines && i > 0)
                {
                    g.DrawLine(Pens.LightGray, x, area.Top, x, area.Bottom);
                    g.DrawLine(Pens.LightGray, area.Left, y, area.Right, y);
                }
                g.DrawLine(Pens.Black, x, area.Bottom, x, area.Bottom + 3);
                g.DrawLine(Pens.Black, area.Left - 3, y, area.Left, y);
                string xText = Label(xMin + (xMax - xMin) * i / TickCount);
                string yText = Label(yMin + (yMax - yMin) * i / TickCount);
                SizeF xSize = g.MeasureString(xText, font);
                SizeF ySize = g.MeasureString(yText, font);
                g.DrawString(xText, font, Brushes.Black, x - xSize.Width / 2, area.Bottom + 3);
                g.DrawString(yText, font, Brushes.Black, area.Left - ySize.Width - 3, y - ySize.Height / 2);
            }
            g.DrawLine(Pens.Black, area.Left, area.Top, area.Left, area.Bottom);
            g.DrawLine(Pens.Black, area.Left, area.Bottom, area.Right, area.Bottom);

            SpectrumMirrorPlotUIUpdateDisplay mirror = m_Owner as SpectrumMirrorPlotUIUpdateDisplay;
            if ((m_AxisY.DrawZeroLine || (mirror != null && mirror.ShowXAxisLine)) && yMin < 0 && yMax > 0)
            {
                float zero = ToPixel(0, yMin, yMax, area.Bottom, -area.Height);
                g.DrawLine(Pens.Gray, area.Left, zero, area.Right, zero);
            }
        }

        private static void DrawSeries(Graphics g, PlotSeries s, RectangleF area, double xMin, double xMax, double yMin, double yMax)
        {
            double[] xs = s.Points == null ? null : s.Points.XValues;
            double[] ys = s.Points == null ? null : s.Points.YValues;
            int count = xs == null || ys == null ? 0 : Math.Min(xs.Length, ys.Length);
            PointF[] points = new PointF[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = new PointF(ToPixel(xs[i], xMin, xMax, area.Left, area.Width),
                    ToPixel(s.Mirrored ? -ys[i] : ys[i], yMin, yMax, area.Bottom, -area.Height));
            }

            using (Pen pen = new Pen(s.Color))
            {
                if (s.Sticks)
                {
                    float baseline = ToPixel(Math.Max(yMin, Math.Min(0, yMax)), yMin, yMax, area.Bottom, -area.Height);
                    foreach (PointF p in points)
                    {
                        g.DrawLine(pen, p.X, baseline, p.X, p.Y);
                    }
                }
                else if (count > 1)
                {
                    g.DrawLines(pen, points);
                }
            }
        }

        /// <summary>
        /// The pixel of a value on an axis from origin over length pixels, held within a few
        /// lengths of the axis so far-off points stay drawable.
        /// </summary>
        private static float ToPixel(double value, double min, double max, float origin, float length)
        {
            double fraction = Math.Max(-4, Math.Min(5, (value - min) / (max - min)));
            return (float)(origin + fraction * length);
        }

        private static string Label(double value)
        {
            return value.ToString("G4", CultureInfo.InvariantCulture);
        }
    }
}
