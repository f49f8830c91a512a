using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Writes x/y data in the export format into report XML: an XYData element with the title,
    /// the number of points and the x and y values (read through IPlotPoints) as
    /// space-separated invariant numbers.
    /// </summary>
    public class MsExImAdapter
    {
        private IFXData m_FXData;

        public MsExImAdapter(IFXData fxData)
        {
            m_FXData = fxData;
        }

        /// <summary>
        /// The x and y values of the data's points (none when it gives none) and the number of
        /// whole points among them.
        /// </summary>
        internal static int ReadPoints(object data, out double[] xValues, out double[] yValues)
        {
            IPlotPoints points = data as IPlotPoints;
            xValues = points == null || points.XValues == null ? new double[0] : points.XValues;
            yValues = points == null || points.YValues == null ? new double[0] : points.YValues;
            return Math.Min(xValues.Length, yValues.Length);
        }

        /// <summary>
        /// Writes the XYData element at the writer's current position.
        /// </summary>
        public void WriteToXml(XmlTextWriter writer)
        {
            double[] xValues, yValues;
            int count = ReadPoints(m_FXData, out xValues, out yValues);

            writer.WriteStartElement("XYData");
            writer.WriteElementString("Title", m_FXData.Title);
            writer.WriteElementString("Count", count.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("XValues", Join(xValues, count));
            writer.WriteElementString("YValues", Join(yValues, count));
            writer.WriteEndElement();
        }

        private static string Join(double[] values, int count)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    text.Append(' ');
                }
                text.Append(values[i].ToString("R", CultureInfo.InvariantCulture));
            }
            return text.ToString();
        }
    }
}
