/*
 * Stores a list of strings as a parameter value and shows it as one comma-separated text.
 */
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding a list of strings.
    /// </summary>
    public class StringCollectionParameter : Parameter, IStringCollectionParameter
    {
        public StringCollectionParameter(string usageKey, string displayName, List<string> value)
            : base(usageKey, displayName, value)
        {
        }

        public List<string> Value
        {
            get { return (List<string>)RawValue; }
            set { RawValue = value; }
        }

        public override string ValueString
        {
            // A null list shows as empty text, as does an empty list; for example, the list "a",
            // "b" gives "a, b".
            get { return Value == null ? string.Empty : string.Join(", ", Value.ToArray()); }
        }
    }
}
