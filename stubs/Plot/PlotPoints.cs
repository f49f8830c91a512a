// Stand-in glue for the plot-control library (not this project's code): points the plot control
// computes itself, such as a difference spectrum.
namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// A fixed set of x/y points.
    /// </summary>
    internal class PlotPoints : IPlotPoints
    {
        private double[] m_XValues;
        private double[] m_YValues;

        public PlotPoints(double[] xValues, double[] yValues)
        {
            m_XValues = xValues;
            m_YValues = yValues;
        }

        public double[] XValues
        {
            get { return m_XValues; }
        }

        public double[] YValues
        {
            get { return m_YValues; }
        }
    }
}
