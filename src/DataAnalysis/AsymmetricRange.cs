namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The range from center - widthLow to center + widthHigh, written by its center.
    /// </summary>
    public class AsymmetricRange : MinMaxRange, IAsymmetricRange
    {
        private double m_Center;

        public AsymmetricRange(double center, double widthLow, double widthHigh)
            : base(center - widthLow, center + widthHigh)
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
