using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Handles a change of parameter values in a parameter set.
    /// </summary>
    public delegate void ParameterChangedEventHandler(object sender, ParameterChangedEventArgs args);

    /// <summary>
    /// Names the parameters whose values changed.
    /// </summary>
    public class ParameterChangedEventArgs : EventArgs
    {
        private string[] m_ChangedParameterUsageKeys;

        public ParameterChangedEventArgs(string[] changedParameterUsageKeys)
        {
            m_ChangedParameterUsageKeys = changedParameterUsageKeys;
        }

        public string[] ChangedParameterUsageKeys
        {
            get { return m_ChangedParameterUsageKeys; }
        }
    }
}
