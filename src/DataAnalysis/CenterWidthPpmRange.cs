namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The range of the full width in ppm around the center, written by its center.
    /// </summary>
    public class CenterWidthPpmRange : MinMaxRange, ICenterWidthPpmRange
    {
        private double m_Center;

        public CenterWidthPpmRange(double center, double fullWidthPpm)
            : base(center - center * fullWidthPpm / 2e6, center + center * fullWidthPpm / 2e6)
        {
            m_Center = center;
        }

        public double Center
        {
            get { return m_Center; }
        }

        protected override string FormatValues(long digits)
        {
            return BaseUtilities.FormatDouble(m_Center, PrecisionType, digits);
        }
    }
}
