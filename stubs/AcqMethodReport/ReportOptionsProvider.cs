// Stand-in for the acquisition-method report plug-in's options factory (not this project's code).
using System.Drawing.Printing;

namespace Agilent.MassSpectrometry.Reporting
{
    /// <summary>
    /// Creates the options of one requested output of a method report.
    /// </summary>
    public class ReportOptionsProvider
    {
        /// <summary>
        /// Options of a report shown in a window (no destination) or saved to a file.
        /// </summary>
        public IReportOptions CreateOptions(string reportType, string templateFile, ReportOutput output, string destinationFilePath)
        {
            return new ReportOptions(reportType, templateFile, output, destinationFilePath, null);
        }

        /// <summary>
        /// Options of a report sent to a printer; the page settings are the printer's own.
        /// </summary>
        public IReportOptions CreatePrintOptions(string reportType, string templateFile, PrinterSettings printerSettings, object pageSettings)
        {
            return new ReportOptions(reportType, templateFile, ReportOutput.Printer, null, printerSettings);
        }
    }
}
