namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The unit a value is measured in.
    /// </summary>
    public enum DataUnit
    {
        Unspecified,
        Mass,
        MassToCharge
    }
}
