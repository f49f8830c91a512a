namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The acquisition device a signal comes from.
    /// </summary>
    public interface IAcqDataSource
    {
        DeviceType DeviceType { get; }
    }
}
