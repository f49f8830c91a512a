// Stand-in for the XSL report engine, which renders report XML through an XSL template into
// printed, previewed or saved output (not this project's code). These machines cannot render:
// the stand-in checks what it is handed and writes one console line per requested output.
using System;
using System.IO;
using System.Xml;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Renders the report files of a folder through an XSL template.
    /// </summary>
    public static class XSLReportEngine
    {
        private const string XslNamespace = "http://www.w3.org/1999/XSL/Transform";

        public delegate void GenerateReportDelegate(string reportFolder, string templateFile, string[] filesToSave,
            bool showReport, string outputFormat, bool print, bool printPreview, string printerName,
            bool deleteTemporaryFolder, bool landscape, string pageSize, bool skipHeader, bool skipFooter);

        /// <summary>
        /// Renders Report.xml of the folder through the template: shows, prints (or previews
        /// instead) and saves each of filesToSave as asked, then deletes the folder when told to. Errors are
        /// thrown to the caller.
        /// </summary>
        public static void GenerateReport(string reportFolder, string templateFile, string[] filesToSave,
            bool showReport, string outputFormat, bool print, bool printPreview, string printerName,
            bool deleteTemporaryFolder, bool landscape, string pageSize, bool skipHeader, bool skipFooter)
        {
            ExcelReportEngine.CheckTemplate(templateFile);
            string report = ExcelReportEngine.CheckReport(reportFolder);
            string layout = string.Format("{0} {1}{2}{3}", landscape ? "landscape" : "portrait", pageSize,
                skipHeader ? ", no header" : string.Empty, skipFooter ? ", no footer" : string.Empty);
            if (showReport)
            {
                Console.WriteLine("XSLReportEngine: show {0} with template {1} ({2})", report, templateFile, layout);
            }
            if (print && !printPreview)
            {
                Console.WriteLine("XSLReportEngine: print {0} with template {1} on printer {2} ({3})", report, templateFile, printerName, layout);
            }
            if (printPreview)
            {
                Console.WriteLine("XSLReportEngine: preview {0} with template {1} ({2})", report, templateFile, layout);
            }
            foreach (string fileName in filesToSave ?? new string[0])
            {
                Console.WriteLine("XSLReportEngine: save {0} with template {1} as {2}{3} ({4})", report, templateFile, fileName,
                    string.IsNullOrEmpty(outputFormat) ? string.Empty : "." + outputFormat, layout);
            }
            if (deleteTemporaryFolder)
            {
                Directory.Delete(reportFolder, true);
            }
        }

        /// <summary>
        /// Reads the report type and sub-type a template file declares in its top-level
        /// xsl:variable elements "ReportType" and "ReportSubType" (the select expression without
        /// its quotes); an undeclared one is empty.
        /// </summary>
        public static string GetXSLTemplateType(string templateFile, out string subType)
        {
            XmlDocument template = new XmlDocument();
            template.XmlResolver = null;
            template.Load(templateFile);
            XmlNamespaceManager ns = new XmlNamespaceManager(template.NameTable);
            ns.AddNamespace("xsl", XslNamespace);
            subType = VariableOf(template, ns, "ReportSubType");
            return VariableOf(template, ns, "ReportType");
        }

        private static string VariableOf(XmlDocument template, XmlNamespaceManager ns, string name)
        {
            XmlElement variable = template.SelectSingleNode("/xsl:stylesheet/xsl:variable[@name='" + name + "']", ns) as XmlElement;
            if (variable == null)
            {
                return string.Empty;
            }
            string value = variable.HasAttribute("select") ? variable.GetAttribute("select") : variable.InnerText;
            return value.Trim().Trim('\'', '"');
        }
    }
}
