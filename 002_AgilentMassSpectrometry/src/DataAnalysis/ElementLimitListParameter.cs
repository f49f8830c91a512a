using System.Collections.Generic;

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
    }
}
