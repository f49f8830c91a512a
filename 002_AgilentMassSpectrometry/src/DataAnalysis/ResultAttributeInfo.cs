using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// What is known of one result attribute: its display name and the type of its value.
    /// </summary>
    public class ResultAttributeInfo
    {
        private string m_DisplayName;
        private Type m_ValueType;

        public ResultAttributeInfo(string displayName, Type valueType)
        {
            m_DisplayName = displayName;
            m_ValueType = valueType;
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
        }

        public Type ValueType
        {
            get { return m_ValueType; }
        }
    }
}
