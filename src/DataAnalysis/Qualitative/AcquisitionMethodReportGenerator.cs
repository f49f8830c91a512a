/*
 * Produces acquisition method reports for each selected analysis. For each analysis it builds a
 * list of output options and hands them, with the analysis file path, to a
 * DataFileMethodReportGenerator. GenerateAcquisitionMethodReport goes through the analyses given
 * to the constructor and calls GenerateReportForSelectedData through a wrapper. The wrapper turns
 * file access and argument failures into user messages, so one failed analysis does not stop the
 * rest. Messages collected across the loop are raised together at the end in a single
 * MSDAApplicationException. Which outputs are produced is decided by the preview, print and save
 * settings held by the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;

using Agilent.MassSpectrometry.Reporting;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Agilent.MassSpectrometry.LCMSAcquisition.MethodReportPlugin;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
    public class AcquisitionMethodReportGenerator : BaseReportGenerator
    {
        #region Constants
        public static string ACQUISITION_DIR = "acqdata";
        public static string ACQUISITION_FILE = @"acqmethod.xml";
        #endregion

        #region Private Members
        /// <summary>
        /// Report type name passed to every CreateOptions and CreatePrintOptions call below.
        /// </summary>
        private const string ACQUISITION_METHOD_REPORT_TYPE = "AcqMethodReport";

        /// <summary>
        /// Analyses to report on; each entry gets its own report run, in array order.
        /// </summary>
        private IDataItem[] m_diSelectedAnalysis;
        private RdlReportManager   m_rdlReportManager        = new RdlReportManager();        
        #endregion

        #region Constructors
        public AcquisitionMethodReportGenerator(IAppState appState, 
                                                IPSetPrintQualReportOptions generateReportSettings, 
                                                IPSetCommonReportSettings commonReportSettings,
                                                IDataItem[] diSelectedAnalysis)
            : base(appState, generateReportSettings, commonReportSettings)
        {
            this.m_diSelectedAnalysis = diSelectedAnalysis;
        }
        #endregion
        
        #region Invokable members
        public void GenerateAcquisitionMethodReport()
        {
            System.Collections.Generic.List<IUserMessage> messages = new System.Collections.Generic.List<IUserMessage>();
            // Each analysis is tried in turn. A mapped failure is recorded and the loop goes on,
            // but any unmapped exception leaves the loop at once and skips the remaining analyses.
            for (int i = 0; i < m_diSelectedAnalysis.Length; i++)
            {
                IUserMessage message = GenerateReportAndMapExceptions(m_diSelectedAnalysis[i]);
                if (message != null)
                {
                    messages.Add(message);
                }
            }

            // Raised only after every analysis has been attempted; with no failures, or an empty
            // selection, the method returns normally.
            if (messages.Count > 0)
            {
                throw new MSDAApplicationException(messages.ToArray());
            }
        }

        /// <summary>
        /// Returns null on success, or a user message for IO, access and argument failures; every
        /// other exception type is rethrown unchanged by the bare throw, which keeps its stack
        /// trace.
        /// </summary>
        private IUserMessage GenerateReportAndMapExceptions(IDataItem diAnalysis)
        {
            try
            {
                GenerateReportForSelectedData(diAnalysis);
                return null;
            }
            catch (System.Exception ex)
            {
                if (ex is System.IO.IOException || ex is System.UnauthorizedAccessException)
                {
                    // The exception text is carried as the message argument.
                    return new UserMessage(0, string.Empty, ExceptionUtilities.CallerID,
                        ReportGeneratorMessages.ReportGenerationFailed_0, ex.Message);
                }
                else if(ex is System.ArgumentException)
                {
                    // By default the message names the analysis file path.
                    string filename = (diAnalysis.DataObj as IAnalysis).FilePath;
                    if ((ex as System.ArgumentException).ParamName == "options") // trap as is caused by acquisition method file missing inside .D!
                    {
                        // Here the exception message itself is used as the format string, with the
                        // analysis file path as its {0} argument, so the formatted text takes the
                        // place of the plain path.
                        filename = String.Format(System.Globalization.CultureInfo.CurrentUICulture,
                            ex.Message,
                            (diAnalysis.DataObj as IAnalysis).FilePath);
                    }
                    return new UserMessage(0, string.Empty, ExceptionUtilities.CallerID,
                        ReportGeneratorMessages.AcquisitionMethodFileNotFoundInside_0, filename);
                }

                throw;
            }
        }

        /// <summary>
        /// Collects one option entry per enabled output and runs the method report generator once
        /// for this analysis with all of them.
        /// </summary>
        public void GenerateReportForSelectedData(IDataItem selectedAnalysis)
        {
            ReportOptionsProvider optionsProvider = new ReportOptionsProvider();
            List<IReportOptions> reportOptions = new List<IReportOptions>();

            // Select the correct rdl file.
            string templateFile = GetTemplateFolder() + GetTemplateFilename(ReportStyleType.AcqMethod);            

            // Base name shared by the saved outputs: for an analysis at a path ending in Run1.d
            // the name is built from Run1, and the Excel and PDF options append .xls and .pdf to
            // it.
            string fileName = GetOverwritableFileName(this.GenerateReportSettings.SpecifiedReportDirectory, 
                                                      Path.GetFileNameWithoutExtension((selectedAnalysis.DataObj as IAnalysis).FilePath),
                                                      ReportStyleType.AcqMethod);

            // Preview goes to a window, with no destination file.
            if(GenerateReportSettings.PrintPreview)
            {
                reportOptions.Add(
                    optionsProvider.CreateOptions(
                        ACQUISITION_METHOD_REPORT_TYPE,
                        templateFile, 
                        ReportOutput.Window,
                        null));
            }

            // Printing is skipped whenever preview is on, so the two never both produce output.
            if (GenerateReportSettings.PrintReport && !GenerateReportSettings.PrintPreview)
            {
                // A new PrinterSettings targets the system default printer unless a printer name
                // is set below.
                PrinterSettings printerSettings = new PrinterSettings();

                if (GenerateReportSettings.PrinterName != "<Default>") // Default is default printer!
                {
                    printerSettings.PrinterName = GenerateReportSettings.PrinterName;
                }

                // Landscape only for the Landscape orientation; any other value leaves the page in
                // portrait.
                printerSettings.DefaultPageSettings.Landscape = 
                    (CommonReportSettings.Orientation == ReportOrientationType.Landscape);

                reportOptions.Add(
                    optionsProvider.CreatePrintOptions(
                        ACQUISITION_METHOD_REPORT_TYPE,
                        templateFile, 
                        printerSettings, 
                        null));
            }

            if(GenerateReportSettings.SaveReport)
            {
                reportOptions.Add(
                    optionsProvider.CreateOptions(
                        ACQUISITION_METHOD_REPORT_TYPE,
                        templateFile, 
                        ReportOutput.Excel,
                        fileName + ".xls"));
            }

            if(GenerateReportSettings.SaveReportToPDF)
            {
                reportOptions.Add(
                    optionsProvider.CreateOptions(
                        ACQUISITION_METHOD_REPORT_TYPE,
                        templateFile, 
                        ReportOutput.Pdf,
                        fileName + ".pdf"));
            }

            // If no output setting is enabled, the options array handed to GenerateReport is
            // empty.
            DataFileMethodReportGenerator reportGenerator = new DataFileMethodReportGenerator();
            // A fresh generator is created for each analysis, so the handler is attached once per
            // report run and never builds up across runs.
            reportGenerator.Error += this.reportGenerator_Error;

            reportGenerator.GenerateReport((selectedAnalysis.DataObj as IAnalysis).FilePath, reportOptions.ToArray(), true);
        }

        /// <summary>
        /// This is an event handler for when an error occurs when generating a method report. 
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Contains the error information</param>
        private void reportGenerator_Error(object sender, MethodReportErrorEventArgs e)
        {
            // Folds the error text, the processing-error flag, the output kind, the destination
            // path and the full exception text into the resource format string, using invariant
            // culture.
            string exceptionMessage = string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                BaseUtilities.GetResourceString("ReportGeneratorError", true),
                e.ErrorMessage,
                e.IsReportProcessingError.ToString(),
                e.ReportOptions.ReportOutputOption.ToString(),
                e.ReportOptions.DestinationFilePath,
                e.ExceptionObject.ToString());
            
            // Throws a plain System.Exception. GenerateReportAndMapExceptions does not map that
            // type, so if it reaches there it is rethrown and ends the loop over analyses.
            throw new System.Exception(exceptionMessage);
        }

        #endregion
    }
}
