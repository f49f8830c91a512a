namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Where the intermediate report files go and whether they are kept.
    /// </summary>
    public interface IPSetIntermediateReportData
    {
        string IntermediateDataLocation { get; }
        bool KeepIntermediateReportDirectories { get; }
    }
}
