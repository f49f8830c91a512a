// Stand-in for the Excel report engine, which renders report templates into printed,
// previewed, .xls or .pdf output (not this project's code). These machines cannot render: the
// stand-in checks what it is handed and writes one console line per requested output.
using System;
using System.IO;
using System.Linq;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Handles an error raised while the Excel report engine renders a report.
    /// </summary>
    public delegate void ExcelReportEngineErrorHandler(Exception reportException);

    /// <summary>
    /// Renders the report files of a folder through an Excel template.
    /// </summary>
    public class ExcelReportEngine
    {
        private const string ReportFileName = "Report.xml";

        /// <summary>
        /// Receives any exception raised while a report is rendered; without a handler the
        /// exception is thrown to the caller.
        /// </summary>
        public event ExcelReportEngineErrorHandler errHandler;

        /// <summary>
        /// Renders the report XML file destfile through the template macro (a file name, with or
        /// without its extension) of the folder templatePath to the destination; cleanFiles deletes the folder of destfile afterwards.
        /// Returns false when an error went to errHandler.
        /// </summary>
        public bool CreateReport(string templatePath, string macro, string destfile, ReportDestination dest,
            string destinationPath, string destinationParameter, bool cleanFiles, bool useBlockingCall)
        {
            try
            {
                string file = string.IsNullOrEmpty(macro) ? null : Path.Combine(templatePath, macro);
                if (file != null && !File.Exists(file) && Directory.Exists(templatePath))
                {
                    file = Directory.GetFiles(templatePath, macro + ".*").FirstOrDefault() ?? file;
                }
                string template = CheckTemplate(file);
                if (!File.Exists(destfile))
                {
                    throw new FileNotFoundException("The report file does not exist.", destfile);
                }
                Console.WriteLine("ExcelReportEngine: {0} report of {1} with template {2} to {3}", dest, destfile, template, destinationPath);
                if (cleanFiles)
                {
                    Directory.Delete(Path.GetDirectoryName(destfile), true);
                }
                return true;
            }
            catch (Exception ex) when (errHandler != null)
            {
                errHandler(ex);
                return false;
            }
        }

        /// <summary>
        /// Renders Report.xml of the intermediate folder through the template (none when empty):
        /// prints (or previews instead), saves each name of fileNamesToSave with .xls and .pdf as
        /// asked, then deletes the folder when told to. Returns false when an error went to errHandler.
        /// </summary>
        public bool CreateReportNew(string templatePath, string temporaryResultFolder, bool print, bool printPreview,
            string printerPath, bool saveToXLS, bool saveToPDF, string[] fileNamesToSave, bool deleteTemporaryFolder,
            bool useBlockingCall)
        {
            try
            {
                string template = CheckTemplate(templatePath);
                string report = CheckReport(temporaryResultFolder);
                if (print && !printPreview)
                {
                    Console.WriteLine("ExcelReportEngine: print {0} with template {1} on printer {2}", report, template, printerPath);
                }
                if (printPreview)
                {
                    Console.WriteLine("ExcelReportEngine: preview {0} with template {1}", report, template);
                }
                foreach (string fileName in fileNamesToSave ?? new string[0])
                {
                    if (saveToXLS)
                    {
                        Console.WriteLine("ExcelReportEngine: save {0} with template {1} as {2}.xls", report, template, fileName);
                    }
                    if (saveToPDF)
                    {
                        Console.WriteLine("ExcelReportEngine: save {0} with template {1} as {2}.pdf", report, template, fileName);
                    }
                }
                if (deleteTemporaryFolder)
                {
                    Directory.Delete(temporaryResultFolder, true);
                }
                return true;
            }
            catch (Exception ex) when (errHandler != null)
            {
                errHandler(ex);
                return false;
            }
        }

        /// <summary>
        /// The template file name, or "(none)" when no template is named; a named template that
        /// does not exist is a FileNotFoundException.
        /// </summary>
        internal static string CheckTemplate(string template)
        {
            if (string.IsNullOrEmpty(template))
            {
                return "(none)";
            }
            if (!File.Exists(template))
            {
                throw new FileNotFoundException("The report template does not exist.", template);
            }
            return template;
        }

        /// <summary>
        /// The folder's Report.xml; a missing one is a FileNotFoundException.
        /// </summary>
        internal static string CheckReport(string folder)
        {
            string report = Path.Combine(folder, ReportFileName);
            if (!File.Exists(report))
            {
                throw new FileNotFoundException("The report file does not exist.", report);
            }
            return report;
        }
    }
}
