namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of quantity a value is, which decides its default precision.
    /// </summary>
    public enum DataValueType
    {
        Undefined,
        Mass,
        CommonValues
    }
}
