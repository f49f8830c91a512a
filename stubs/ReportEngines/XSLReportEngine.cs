// Stand-in for the XSL report engine, which renders report XML through an XSL template into
// printed, previewed or saved output (not this project's code).
using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Renders the report files of a folder through an XSL template.
    /// </summary>
    public static class XSLReportEngine
    {
        public delegate void GenerateReportDelegate(string reportFolder, string templateFile, string[] filesToSave,
            bool showReport, string outputFormat, bool print, bool printPreview, string printerName,
            bool deleteTemporaryFolder, bool landscape, string pageSize, bool skipHeader, bool skipFooter);

        public static void GenerateReport(string reportFolder, string templateFile, string[] filesToSave,
            bool showReport, string outputFormat, bool print, bool printPreview, string printerName,
            bool deleteTemporaryFolder, bool landscape, string pageSize, bool skipHeader, bool skipFooter)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the report type and sub-type a template file declares.
        /// </summary>
        public static string GetXSLTemplateType(string templateFile, out string subType)
        {
            throw new NotImplementedException();
        }
    }
}
