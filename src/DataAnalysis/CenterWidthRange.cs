/*
 * Keeps a range by center and full width, passing the base half the width on each side (center
 * 500, width 2 gives 499 to 501); its text shows only the center.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The range of the full width around the center, written by its center.
    /// </summary>
    public class CenterWidthRange : MinMaxRange, ICenterWidthRange
    {
        private double m_Center;
        private double m_Width;

        public CenterWidthRange(double center, double fullWidth)
            : base(center - fullWidth / 2, center + fullWidth / 2)
        {
            m_Center = center;
            // Width keeps the value given and is not recomputed from the bounds.
            m_Width = fullWidth;
        }

        public double Center
        {
            get { return m_Center; }
        }

        public double Width
        {
            get { return m_Width; }
        }

        protected override string FormatValues(long digits)
        {
            return BaseUtilities.FormatDouble(m_Center, PrecisionType, digits);
        }
    }
}
