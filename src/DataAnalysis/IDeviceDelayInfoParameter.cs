namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding the delay of a device.
    /// </summary>
    public interface IDeviceDelayInfoParameter
    {
        bool Used { get; }
        string DelayValueString();
        string RTValueString();
    }
}
