using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A range from a minimum to a maximum value, written "min-max"; the empty range has no
    /// values. The ranges given by a center derive from it and are written by their center.
    /// Ranges are equal when they are of one type with the same bounds.
    /// </summary>
    public class MinMaxRange : IMinMaxRange
    {
        private bool m_Empty;
        private double m_Min;
        private double m_Max;
        private DataUnit m_DataUnit = DataUnit.Unspecified;
        private DataValueType m_DataValueType = DataValueType.Undefined;
        private DisplayPrecisionType m_PrecisionType = DisplayPrecisionType.DecimalPlaces;
        private long m_PrecisionDigits = 2;

        /// <summary>
        /// Creates the empty range.
        /// </summary>
        public MinMaxRange()
        {
            m_Empty = true;
        }

        public MinMaxRange(double min, double max)
        {
            m_Min = min;
            m_Max = max;
        }

        public double Min
        {
            get { return m_Min; }
        }

        public double Max
        {
            get { return m_Max; }
        }

        public double Start
        {
            get { return m_Min; }
        }

        public double End
        {
            get { return m_Max; }
        }

        public bool IsEmpty()
        {
            return m_Empty;
        }

        public DataUnit DataUnit
        {
            get { return m_DataUnit; }
            set { m_DataUnit = value; }
        }

        public DataValueType DataValueType
        {
            get { return m_DataValueType; }
            set { m_DataValueType = value; }
        }

        public DisplayPrecisionType PrecisionType
        {
            get { return m_PrecisionType; }
            set { m_PrecisionType = value; }
        }

        public long PrecisionDigits
        {
            get { return m_PrecisionDigits; }
            set { m_PrecisionDigits = value; }
        }

        public string ValueString(bool withUnits, out int digits)
        {
            return Format(withUnits, 0, out digits);
        }

        public string ExtendedValueString(bool withUnits, out int digits)
        {
            return Format(withUnits, 3, out digits);
        }

        /// <summary>
        /// The values of the range as text with the given precision digits.
        /// </summary>
        protected virtual string FormatValues(long digits)
        {
            return BaseUtilities.FormatDouble(m_Min, m_PrecisionType, digits) + "-" +
                   BaseUtilities.FormatDouble(m_Max, m_PrecisionType, digits);
        }

        private string Format(bool withUnits, int extraDigits, out int digits)
        {
            digits = (int)(m_PrecisionDigits + extraDigits);
            if (m_Empty)
                return string.Empty;
            string text = FormatValues(digits);
            if (withUnits && m_DataUnit == DataUnit.Mass)
                text += " Da";
            else if (withUnits && m_DataUnit == DataUnit.MassToCharge)
                text += " m/z";
            return text;
        }

        /// <summary>
        /// A copy of this range, with its unit and precision.
        /// </summary>
        internal MinMaxRange Copy()
        {
            return (MinMaxRange)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            MinMaxRange other = obj as MinMaxRange;
            return other != null && other.GetType() == GetType() && other.m_Empty == m_Empty &&
                   (m_Empty || (other.m_Min == m_Min && other.m_Max == m_Max));
        }

        public override int GetHashCode()
        {
            return m_Empty ? 0 : m_Min.GetHashCode() ^ (m_Max.GetHashCode() * 31);
        }
    }
}
