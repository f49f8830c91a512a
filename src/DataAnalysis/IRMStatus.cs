namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Whether a data file was acquired with IRM (reference mass) correction.
    /// </summary>
    public enum IRMStatus
    {
        Unknown,
        Success,
        Failed
    }
}
