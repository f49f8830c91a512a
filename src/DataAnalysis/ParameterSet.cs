using System.Collections;
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Base of the parameter set classes the report code names: a parameter whose value is the
    /// list of its parameters, enumerated in order and found by usage key.
    /// </summary>
    public abstract class ParameterSet : Parameter, IParameterSet
    {
        protected ParameterSet(string usageKey, string displayName)
            : base(usageKey, displayName, new List<IParameter>())
        {
        }

        /// <summary>
        /// The parameters of the set, in order.
        /// </summary>
        protected List<IParameter> Parameters
        {
            get { return (List<IParameter>)RawValue; }
        }

        /// <summary>
        /// Adds a parameter at the end of the set.
        /// </summary>
        protected void Add(Parameter parameter)
        {
            Parameters.Add(parameter);
        }

        /// <summary>
        /// The value of the parameter of that usage key.
        /// </summary>
        protected object GetValue(string usageKey)
        {
            return ((Parameter)this[usageKey]).RawValue;
        }

        protected void SetValue(string usageKey, object value)
        {
            ((Parameter)this[usageKey]).RawValue = value;
        }

        public IParameter this[string usageKey]
        {
            get
            {
                foreach (IParameter parameter in Parameters)
                {
                    if (parameter.UsageKey == usageKey)
                        return parameter;
                }
                return null;
            }
        }

        /// <summary>
        /// True when every parameter of the set is valid.
        /// </summary>
        protected override bool IsValueValid()
        {
            foreach (IParameter parameter in Parameters)
            {
                if (!parameter.IsValid)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The message of the first parameter that is not valid; empty when all are.
        /// </summary>
        public override string ValidationMessage
        {
            get
            {
                foreach (IParameter parameter in Parameters)
                {
                    if (!parameter.IsValid)
                        return parameter.ValidationMessage;
                }
                return string.Empty;
            }
        }

        public IEnumerator<IParameter> GetEnumerator()
        {
            return Parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
