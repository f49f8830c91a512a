/*
 * Base parameter: a usage key and display name fixed at construction, an object value, and an
 * applicable flag. Validity means either not applicable or a valid value. The validation message
 * combines the display name with the text from LimitString. Derived classes override IsValueValid
 * and LimitString to supply real limits, and ParameterSet reuses the value to hold its list of
 * child parameters.
 */
using System;
using System.Globalization;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding one value; the typed parameters derive from it.
    /// </summary>
    public class Parameter : IParameter
    {
        private string m_UsageKey;
        private string m_DisplayName;
        /// <summary>
        /// Starts true, so a new parameter is checked against its limits until it is marked not
        /// applicable.
        /// </summary>
        private bool m_Applicable = true;
        private object m_Value;

        public Parameter(string usageKey, string displayName, object value)
        {
            m_UsageKey = usageKey;
            m_DisplayName = displayName;
            m_Value = value;
        }

        public string UsageKey
        {
            get { return m_UsageKey; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
        }

        public bool Applicable
        {
            get { return m_Applicable; }
            set { m_Applicable = value; }
        }

        public bool IsReportable
        {
            get { return true; }
        }

        public bool IsValid
        {
            // A parameter marked not applicable counts as valid whatever its value.
            get { return !m_Applicable || IsValueValid(); }
        }

        public virtual string ValidationMessage
        {
            get
            {
                if (IsValid)
                    return string.Empty;
                return string.Format(CultureInfo.CurrentUICulture, "{0} must be {1}.", m_DisplayName, LimitString(false));
            }
        }

        public virtual string LimitString(bool extended)
        {
            return string.Empty;
        }

        public virtual string ValueString
        {
            // Convert.ToString returns an empty string for a null value, so this never yields null
            // for an unset parameter.
            get { return Convert.ToString(m_Value, CultureInfo.CurrentUICulture); }
        }

        /// <summary>
        /// The value, whatever its type.
        /// </summary>
        internal object RawValue
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// True when the value lies within the limits of the parameter.
        /// </summary>
        protected virtual bool IsValueValid()
        {
            return true;
        }
    }
}
