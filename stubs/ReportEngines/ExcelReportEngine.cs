// Stand-in for the Excel report engine, which renders report templates into printed,
// previewed, .xls or .pdf output (not this project's code).
using System;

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
        public event ExcelReportEngineErrorHandler errHandler;

        public bool CreateReport(string templatePath, string macro, string destfile, ReportDestination dest,
            string destinationPath, string destinationParameter, bool cleanFiles, bool useBlockingCall)
        {
            throw new NotImplementedException();
        }

        public bool CreateReportNew(string templatePath, string temporaryResultFolder, bool print, bool printPreview,
            string printerPath, bool saveToXLS, bool saveToPDF, string[] fileNamesToSave, bool deleteTemporaryFolder,
            bool useBlockingCall)
        {
            throw new NotImplementedException();
        }
    }
}
