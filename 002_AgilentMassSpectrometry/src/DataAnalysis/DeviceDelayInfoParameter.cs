using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding whether the delay of a device is used, with its delay and retention
    /// time.
    /// </summary>
    public class DeviceDelayInfoParameter : Parameter, IDeviceDelayInfoParameter
    {
        public DeviceDelayInfoParameter(string usageKey, string displayName, bool used)
            : base(usageKey, displayName, used)
        {
        }

        public bool Used
        {
            get { return (bool)RawValue; }
            set { RawValue = value; }
        }

        public string DelayValueString()
        {
            throw new NotImplementedException();
        }

        public string RTValueString()
        {
            throw new NotImplementedException();
        }
    }
}
