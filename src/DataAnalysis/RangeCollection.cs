using System.Collections;
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// An ordered list of ranges sharing one unit and precision, written as the ranges' texts
    /// separated by ", ". Collections are equal when they hold equal ranges in the same order.
    /// </summary>
    public class RangeCollection : IEnumerable<IRange>
    {
        private const string Separator = ", ";

        private List<IRange> m_Ranges = new List<IRange>();
        private DataUnit m_DataUnit = DataUnit.Unspecified;
        private DataValueType m_DataValueType = DataValueType.Undefined;
        private DisplayPrecisionType m_PrecisionType = DisplayPrecisionType.DecimalPlaces;
        private long m_PrecisionDigits = 2;

        /// <summary>
        /// Adds a range; it takes the unit and precision of the collection.
        /// </summary>
        public void Add(IRange range)
        {
            AssignUnitsAndPrecision(range);
            m_Ranges.Add(range);
        }

        public int Count
        {
            get { return m_Ranges.Count; }
        }

        public IRange this[int index]
        {
            get { return m_Ranges[index]; }
        }

        /// <summary>
        /// True when the collection holds no range.
        /// </summary>
        public bool IsEmpty()
        {
            return m_Ranges.Count == 0;
        }

        /// <summary>
        /// Sets the unit and precision of the collection and of every range in it.
        /// </summary>
        public void InitializeUnitsAndPrecision(DataUnit unit, DataValueType valueType, DisplayPrecisionType precisionType, long precisionDigits)
        {
            m_DataUnit = unit;
            m_DataValueType = valueType;
            m_PrecisionType = precisionType;
            m_PrecisionDigits = precisionDigits;
            foreach (IRange range in m_Ranges)
                AssignUnitsAndPrecision(range);
        }

        public DataUnit DataUnit
        {
            get { return m_DataUnit; }
        }

        public DataValueType DataValueType
        {
            get { return m_DataValueType; }
        }

        public DisplayPrecisionType PrecisionType
        {
            get { return m_PrecisionType; }
        }

        public long PrecisionDigits
        {
            get { return m_PrecisionDigits; }
        }

        /// <summary>
        /// The text of the ranges from firstIndex on, which reads back to an equal collection.
        /// </summary>
        public string ValueString(int firstIndex, bool withUnits)
        {
            return Join(firstIndex, withUnits, false);
        }

        /// <summary>
        /// As ValueString, with three more precision digits.
        /// </summary>
        public string ExtendedValueString(int firstIndex, bool withUnits)
        {
            return Join(firstIndex, withUnits, true);
        }

        /// <summary>
        /// The range from the lowest start to the highest end of the non-empty ranges; empty
        /// when there is none.
        /// </summary>
        public IRange OverallRange
        {
            get
            {
                MinMaxRange overall = new MinMaxRange();
                foreach (IRange range in m_Ranges)
                {
                    if (range.IsEmpty())
                        continue;
                    overall = overall.IsEmpty() ? new MinMaxRange(range.Start, range.End) :
                        new MinMaxRange(System.Math.Min(overall.Min, range.Start), System.Math.Max(overall.Max, range.End));
                }
                AssignUnitsAndPrecision(overall);
                return overall;
            }
        }

        public IEnumerator<IRange> GetEnumerator()
        {
            return m_Ranges.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Ranges.GetEnumerator();
        }

        /// <summary>
        /// A copy of this collection and of its ranges.
        /// </summary>
        internal RangeCollection Copy()
        {
            RangeCollection copy = (RangeCollection)MemberwiseClone();
            copy.m_Ranges = new List<IRange>();
            foreach (IRange range in m_Ranges)
            {
                MinMaxRange r = range as MinMaxRange;
                copy.m_Ranges.Add(r != null ? r.Copy() : range);
            }
            return copy;
        }

        public override bool Equals(object obj)
        {
            RangeCollection other = obj as RangeCollection;
            if (other == null || other.m_Ranges.Count != m_Ranges.Count)
                return false;
            for (int i = 0; i < m_Ranges.Count; i++)
            {
                if (!Equals(m_Ranges[i], other.m_Ranges[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = m_Ranges.Count;
            foreach (IRange range in m_Ranges)
                hash = hash * 31 + (range == null ? 0 : range.GetHashCode());
            return hash;
        }

        private string Join(int firstIndex, bool withUnits, bool extended)
        {
            List<string> texts = new List<string>();
            int digits;
            for (int i = firstIndex; i < m_Ranges.Count; i++)
            {
                texts.Add(extended ? m_Ranges[i].ExtendedValueString(withUnits, out digits) :
                                     m_Ranges[i].ValueString(withUnits, out digits));
            }
            return string.Join(Separator, texts.ToArray());
        }

        private void AssignUnitsAndPrecision(IRange range)
        {
            range.DataUnit = m_DataUnit;
            range.DataValueType = m_DataValueType;
            range.PrecisionType = m_PrecisionType;
            range.PrecisionDigits = m_PrecisionDigits;
        }
    }
}
