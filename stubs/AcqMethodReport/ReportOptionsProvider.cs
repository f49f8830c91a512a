// Stand-in for the acquisition-method report plug-in's options factory (not this project's code).
using System;
using System.Drawing.Printing;

namespace Agilent.MassSpectrometry.Reporting
{
    /// <summary>
    /// Creates the options of one requested output of a method report.
    /// </summary>
    public class ReportOptionsProvider
    {
        public IReportOptions CreateOptions(string reportType, string templateFile, ReportOutput output, string destinationFilePath)
        {
            throw new NotImplementedException();
        }

        public IReportOptions CreatePrintOptions(string reportType, string templateFile, PrinterSettings printerSettings, object pageSettings)
        {
            throw new NotImplementedException();
        }
    }
}
