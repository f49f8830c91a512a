/*
 * Wraps a list of element limits as a parameter. The base holds the list as its raw value, Value
 * casts it back, and ValueString writes each limit as its element with the minimum and maximum
 * count.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding element limits.
    /// </summary>
    public class ElementLimitListParameter : Parameter, IElementLimitListParameter
    {
        public ElementLimitListParameter(string usageKey, string displayName, List<IElementLimit> value)
            : base(usageKey, displayName, value)
        {
        }

        public List<IElementLimit> Value
        {
            get { return (List<IElementLimit>)RawValue; }
            set { RawValue = value; }
        }

        /// <summary>
        /// The limits as "C(3-60), H(0-120)".
        /// </summary>
        public override string ValueString
        {
            get
            {
                // A null list gives an empty string; limits C 3-60 and H 0-120 give "C(3-60),
                // H(0-120)", formatted in invariant culture.
                return Value == null ? string.Empty : string.Join(", ", Value.ConvertAll(limit => string.Format(
                    CultureInfo.InvariantCulture, "{0}({1}-{2})", limit.Element, limit.MinimumNumber, limit.MaximumNumber)).ToArray());
            }
        }
    }
}
