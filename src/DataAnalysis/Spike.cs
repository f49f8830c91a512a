namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A spike removed from a chromatogram: the point and its original and replaced y values.
    /// </summary>
    public class Spike
    {
        private int m_PointNumber;
        private double m_OriginalYValue;
        private double m_ReplaceYValue;

        public Spike(int pointNumber, double originalYValue, double replaceYValue)
        {
            m_PointNumber = pointNumber;
            m_OriginalYValue = originalYValue;
            m_ReplaceYValue = replaceYValue;
        }

        public int PointNumber
        {
            get { return m_PointNumber; }
        }

        public double OriginalYValue
        {
            get { return m_OriginalYValue; }
        }

        public double ReplaceYValue
        {
            get { return m_ReplaceYValue; }
        }
    }
}
