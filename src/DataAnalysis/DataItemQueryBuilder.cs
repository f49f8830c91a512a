/*
 * Keeps conditions in the order added and tests them through Matches against a function that gives
 * an attribute's text. Conditions other than Least must all hold, while the Least ones form a
 * single group that needs one match. Each comparison works on the attribute's text: enum values
 * are parsed from it ignoring case, bools are parsed, and other values are compared as
 * invariant-culture strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Builds a data item query whose conditions all must hold. The Least conditions count as
    /// one: at least one of them must hold.
    /// </summary>
    public class DataItemQueryBuilder : IDataItemQueryGenerator
    {
        private List<Condition> m_Conditions = new List<Condition>();

        /// <summary>
        /// Adds a test of the attribute against the value, which may be an enum value (matching
        /// its name or number), a bool, a number or a string; for InList, also a list of them.
        /// </summary>
        public void AddCondition(string attributeName, CompareOptions compareOption, object value)
        {
            m_Conditions.Add(new Condition(attributeName, compareOption, value));
        }

        public void ClearConditions()
        {
            m_Conditions.Clear();
        }

        /// <summary>
        /// Asks attributeValue once per condition, in order, and stops at the first failing
        /// ordinary condition; with A Equals x, Least B and Least C it is true when A matches and B
        /// or C does, and an empty builder matches anything.
        /// </summary>
        public bool Matches(Func<string, string> attributeValue)
        {
            bool anyLeast = false;
            bool leastMet = false;
            foreach (Condition condition in m_Conditions)
            {
                bool met = condition.IsMet(attributeValue(condition.AttributeName));
                if (condition.Option == CompareOptions.Least)
                {
                    anyLeast = true;
                    leastMet |= met;
                }
                else if (!met)
                {
                    return false;
                }
            }
            // With no Least condition this is true; otherwise at least one of them must have held.
            return !anyLeast || leastMet;
        }

        /// <summary>
        /// One test of an attribute.
        /// </summary>
        private class Condition
        {
            public readonly string AttributeName;
            public readonly CompareOptions Option;
            private object m_Value;

            public Condition(string attributeName, CompareOptions option, object value)
            {
                AttributeName = attributeName;
                Option = option;
                m_Value = value;
            }

            public bool IsMet(string text)
            {
                switch (Option)
                {
                    case CompareOptions.NotEqualTo:
                        // With a null value this holds for any non-null text.
                        return !AreEqual(m_Value, text);
                    case CompareOptions.InList:
                        IEnumerable list = m_Value as IEnumerable;
                        // A string is excluded because it enumerates its characters; any single
                        // value is compared as with Equals.
                        if (list == null || m_Value is string)
                            return AreEqual(m_Value, text);
                        foreach (object value in list)
                        {
                            if (AreEqual(value, text))
                                return true;
                        }
                        return false;
                    default:
                        return AreEqual(m_Value, text);
                }
            }

            private static bool AreEqual(object value, string text)
            {
                // Null matches only null.
                if (value == null || text == null)
                    return value == null && text == null;
                if (value is Enum)
                {
                    try
                    {
                        // Enum.Parse also accepts numeric text, so "2" matches the value numbered
                        // 2; text that is neither a name nor a number throws ArgumentException and
                        // gives false.
                        return value.Equals(Enum.Parse(value.GetType(), text, true));
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                }
                if (value is bool)
                {
                    bool flag;
                    // bool.TryParse ignores case, so "TRUE" matches true, and text that is not a
                    // bool gives false.
                    return bool.TryParse(text, out flag) && flag == (bool)value;
                }
                // The strings are compared ordinally and with case, so a double 2.0 gives "2" and
                // does not match the text "2.0".
                return Convert.ToString(value, CultureInfo.InvariantCulture) == text;
            }
        }
    }
}
