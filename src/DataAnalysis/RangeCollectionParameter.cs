/*
 * Wraps a RangeCollection as a parameter value and checks it against fixed low and high limits. It
 * reuses RangeParameter's limit test and limit text, so both parameter kinds validate and describe
 * their limits alike.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter whose value is a collection of ranges; valid when every range lies within the
    /// limits.
    /// </summary>
    public class RangeCollectionParameter : Parameter, IRangeCollectionParameter
    {
        private double m_LowLimit;
        private double m_HighLimit;

        public RangeCollectionParameter(string usageKey, string displayName, RangeCollection value, double lowLimit, double highLimit)
            : base(usageKey, displayName, value)
        {
            m_LowLimit = lowLimit;
            m_HighLimit = highLimit;
        }

        public RangeCollection Value
        {
            get { return (RangeCollection)RawValue; }
            set { RawValue = value; }
        }

        public override string LimitString(bool extended)
        {
            // The limits are formatted with the collection's own precision, so they read like its
            // ranges.
            return RangeParameter.FormatLimits(m_LowLimit, m_HighLimit, Value.PrecisionType, Value.PrecisionDigits, extended);
        }

        public override string ValueString
        {
            get { return Value.ValueString(0, true); }
        }

        protected override bool IsValueValid()
        {
            foreach (IRange range in Value)
            {
                // Each range goes through RangeParameter.IsWithin, so empty ranges pass, and a
                // collection with no ranges is valid.
                if (!RangeParameter.IsWithin(range, m_LowLimit, m_HighLimit))
                    return false;
            }
            return true;
        }
    }
}
