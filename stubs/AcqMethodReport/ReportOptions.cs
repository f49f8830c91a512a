// Stand-in for the acquisition-method report plug-in's report options (not this project's code).
using System.Drawing.Printing;

namespace Agilent.MassSpectrometry.Reporting
{
    /// <summary>
    /// One requested output of a method report: the report type, its template, where it goes.
    /// </summary>
    internal class ReportOptions : IReportOptions
    {
        private string m_ReportType;
        private string m_TemplateFile;
        private ReportOutput m_ReportOutputOption;
        private string m_DestinationFilePath;
        private PrinterSettings m_PrinterSettings;

        public ReportOptions(string reportType, string templateFile, ReportOutput output, string destinationFilePath,
            PrinterSettings printerSettings)
        {
            m_ReportType = reportType;
            m_TemplateFile = templateFile;
            m_ReportOutputOption = output;
            m_DestinationFilePath = destinationFilePath;
            m_PrinterSettings = printerSettings;
        }

        public string ReportType
        {
            get { return m_ReportType; }
        }

        public string TemplateFile
        {
            get { return m_TemplateFile; }
        }

        public ReportOutput ReportOutputOption
        {
            get { return m_ReportOutputOption; }
        }

        /// <summary>
        /// The file written (Excel, Pdf); null for the window and the printer.
        /// </summary>
        public string DestinationFilePath
        {
            get { return m_DestinationFilePath; }
        }

        /// <summary>
        /// The printer of a Printer output; null otherwise.
        /// </summary>
        public PrinterSettings PrinterSettings
        {
            get { return m_PrinterSettings; }
        }
    }
}
