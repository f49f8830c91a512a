// Stand-in for the acquisition-method report plug-in's report options (not this project's code).
namespace Agilent.MassSpectrometry.Reporting
{
    /// <summary>
    /// One requested output of a method report.
    /// </summary>
    public interface IReportOptions
    {
        ReportOutput ReportOutputOption { get; }
        string DestinationFilePath { get; }
    }
}
