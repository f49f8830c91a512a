using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter whose value is one of a list of choices.
    /// </summary>
    public class EnumParameter<T> : Parameter
    {
        private T[] m_ValueChoices;

        /// <summary>
        /// choices null leaves the value unrestricted.
        /// </summary>
        public EnumParameter(string usageKey, string displayName, T value, T[] choices)
            : base(usageKey, displayName, value)
        {
            m_ValueChoices = choices;
        }

        public T Value
        {
            get { return (T)RawValue; }
            set { RawValue = value; }
        }

        /// <summary>
        /// A copy of the choices, in the order they are offered.
        /// </summary>
        public T[] ValueChoices
        {
            get { return m_ValueChoices == null ? new T[0] : (T[])m_ValueChoices.Clone(); }
        }

        public bool RestrictValueToChoices
        {
            get { return m_ValueChoices != null; }
        }

        public override string LimitString(bool extended)
        {
            string[] texts = new string[ValueChoices.Length];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = ChoiceString(m_ValueChoices[i]);
            return "one of " + string.Join(", ", texts);
        }

        public override string ValueString
        {
            get { return ChoiceString(Value); }
        }

        protected override bool IsValueValid()
        {
            return !RestrictValueToChoices || Array.IndexOf(m_ValueChoices, Value) >= 0;
        }

        private static string ChoiceString(T value)
        {
            Enum e = value as Enum;
            return e != null ? e.GetEnumString(true) : Convert.ToString(value);
        }
    }
}
