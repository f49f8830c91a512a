using System.Globalization;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter whose value is one range; an empty range is valid, otherwise both bounds lie
    /// within the limits.
    /// </summary>
    public class RangeParameter : Parameter, IRangeParameter
    {
        private double m_LowLimit;
        private double m_HighLimit;

        public RangeParameter(string usageKey, string displayName, IRange value, double lowLimit, double highLimit)
            : base(usageKey, displayName, value)
        {
            m_LowLimit = lowLimit;
            m_HighLimit = highLimit;
        }

        public IRange Value
        {
            get { return (IRange)RawValue; }
            set { RawValue = value; }
        }

        public override string LimitString(bool extended)
        {
            return FormatLimits(m_LowLimit, m_HighLimit, Value.PrecisionType, Value.PrecisionDigits, extended);
        }

        public override string ValueString
        {
            get
            {
                int digits;
                return Value.ValueString(true, out digits);
            }
        }

        protected override bool IsValueValid()
        {
            return IsWithin(Value, m_LowLimit, m_HighLimit);
        }

        /// <summary>
        /// True when the range is empty or both its bounds lie within the limits.
        /// </summary>
        internal static bool IsWithin(IRange range, double lowLimit, double highLimit)
        {
            return range.IsEmpty() || (range.Start >= lowLimit && range.Start <= highLimit &&
                                       range.End >= lowLimit && range.End <= highLimit);
        }

        /// <summary>
        /// "between low and high" with the given precision, three digits more when extended.
        /// </summary>
        internal static string FormatLimits(double low, double high, DisplayPrecisionType type, long digits, bool extended)
        {
            if (extended)
                digits += 3;
            return string.Format(CultureInfo.CurrentUICulture, "between {0} and {1}",
                                 BaseUtilities.FormatDouble(low, type, digits), BaseUtilities.FormatDouble(high, type, digits));
        }
    }
}
