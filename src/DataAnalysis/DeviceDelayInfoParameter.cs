namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding whether the delay of a device is used, with its delay and retention
    /// time (minutes).
    /// </summary>
    public class DeviceDelayInfoParameter : Parameter, IDeviceDelayInfoParameter
    {
        private double m_Delay;
        private double m_RetentionTime;

        public DeviceDelayInfoParameter(string usageKey, string displayName, bool used, double delay, double retentionTime)
            : base(usageKey, displayName, used)
        {
            m_Delay = delay;
            m_RetentionTime = retentionTime;
        }

        public bool Used
        {
            get { return (bool)RawValue; }
            set { RawValue = value; }
        }

        /// <summary>
        /// The delay in minutes, in 2 decimal places.
        /// </summary>
        public string DelayValueString()
        {
            return BaseUtilities.FormatDouble(m_Delay, DisplayPrecisionType.DecimalPlaces, 2);
        }

        /// <summary>
        /// The retention time in minutes, in 2 decimal places.
        /// </summary>
        public string RTValueString()
        {
            return BaseUtilities.FormatDouble(m_RetentionTime, DisplayPrecisionType.DecimalPlaces, 2);
        }
    }
}
