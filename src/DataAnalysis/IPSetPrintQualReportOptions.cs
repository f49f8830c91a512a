namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How a qualitative report is output: printed, previewed or saved, and where to.
    /// </summary>
    public interface IPSetPrintQualReportOptions
    {
        ReportStyleType ReportType { get; }
        bool PrintReport { get; set; }
        bool PrintPreview { get; set; }
        string PrinterName { get; set; }
        bool SaveReport { get; set; }
        bool SaveReportToPDF { get; set; }
        string SpecifiedReportDirectory { get; }
        bool SaveReportInsideDataFile { get; }
        bool OverwriteExistingReport { get; }
        bool SeparateReportPerDataFile { get; }
        ContentToInclude ContentToInclude { get; }
    }
}
