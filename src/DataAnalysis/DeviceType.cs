namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of device that acquired a signal.
    /// </summary>
    public enum DeviceType
    {
        Unknown,
        Q1Scan,
        QqQScanCID,
        VWD,
        DAD,
        MWD,
        FLD,
        MultiChannel,
        AUX
    }
}
