namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The options of an mzData export.
    /// </summary>
    public interface IPSetMzDataExportOptions
    {
    }
}
