/*
 * Collects the data for one qualitative analysis report into a temporary folder and hands that
 * folder to a report engine. GenerateReport passes the selected items to the virtual
 * GenerateReportSpecialized, which is empty here, and turns the expected failures into user
 * messages. The protected helpers are used in this order: OpenIntermediateReportLocation creates
 * the folder and starts Report.xml; the Write, Export and Create…ImageFile methods add XML
 * elements and draw plots and structures into image files beside it;
 * CloseIntermediateReportLocation finishes Report.xml and writes Options.xml;
 * SendReportToReportEngine then picks an .xltx, .xlt or .xslt template and starts
 * ExcelReportEngine or XSLReportEngine asynchronously. The XML writer, the folder path, the output
 * file names and the custom options are instance fields shared by these steps, so one instance can
 * build only one report at a time. Engine errors arrive on other threads and are passed to the
 * application's thread error reporter.
 */
using System;
using System.Linq;
using Agilent.MassSpectrometry.DataAnalysis;
using System.IO;
using System.Xml;
using System.Text;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using Microsoft.Win32;
using System.Reflection;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{

    #region ReportGenerators
    /// <summary>
    /// Class defines basic functionalities of a generating generating a report.
    /// </summary>
    public class BaseReportGenerator
    {
        #region Delegates

        /// <summary>
        /// Delegate: Invoked to create the report through the Excel report engine.
        /// </summary>
        public delegate bool ReportDelegate(string templatePath, string temporaryResultFolder, bool print, bool printPreview, string printerPath, bool saveToXLS, bool saveToPDF, string[] fileNamesToSave, bool deleteTemporaryFolder, bool useBlockingCall);

        /// <summary>
        /// Delegate: Invoked when the plot control needs to add a new item. Calls plotControl.AddItem directly or does an invoke
        /// </summary>
        /// <param name="iDataItem">Data item to be added</param>
        /// <param name="initiatedHere">Flag to indicate if assoc metabolite should be added</param>
        public delegate void addItemDelegate(IDataItem iDataItem, bool initiatedHere);

        /// <summary>
        /// Delegate: Invoked when xzoomRange needs to be set. Calls plotControl.ChangeZoomRange directly or does an invoke
        /// </summary>
        /// <param name="xRange">Flag to indicate if its an X range change of Y range d=change</param>
        /// <param name="dataItem">Data item being modified</param>
        public delegate void changeZoomRangeDelegate(bool xRange, IDataItem dataItem);

        /// <summary>
        /// Delegate: Invoked when data item needs to be deleted. Calls plotControl.DeleteItem directly or does an invoke
        /// </summary>
        /// <param name="iDataItem">Data item to be deleted</param>
        public delegate void deleteItemDelegate(IDataItem iDataItem);

        /// <summary>
        /// Delegate: Invoked when plot needs to be printed to metafile. Calls plotControl.Panes[0,0].DrawTo directly or does an invoke
        /// </summary>
        /// <param name="g">graphics to which the item is drawn to.</param>
        /// <param name="left">leftmost point of the region to be drawn</param>
        /// <param name="top">topmost point of the region to be drawn</param>
        /// <param name="width">width of the region to be drawn</param>
        /// <param name="height">height of the region to be drawn</param>
        public delegate void drawToDelegate(System.Drawing.Graphics g, int left, int top, int width, int height);

        /// <summary>
        /// Function for unselecting all panes
        /// </summary>
        public delegate void unselectAllPanesDelegate();

        #endregion

        #region Private Variables

        /// <summary>
        /// Main data file name. OpenIntermediateReportLocation creates it directly inside
        /// m_tempReportLocation, which always ends with a directory separator. The engines are
        /// given that folder, not this file path.
        /// </summary>
        protected const string MainXMLFile = "Report.xml";
        /// <summary>
        /// Second XML file in the same folder, written by CreateOptionsFile when
        /// CloseIntermediateReportLocation runs. It holds layout options and the custom options,
        /// apart from the report data.
        /// </summary>
        private const string OptionsXMLFile = "Options.xml";
        /// <summary>
        /// Each image file name from GetPlotImageFileName starts with this prefix, followed by a
        /// random name. All plot and structure images therefore sit beside Report.xml, and the XML
        /// refers to them by bare file name.
        /// </summary>
        private const string ImageFilePrefix = "Image_";
        /// <summary>
        /// Multiplier applied to the user's plot font size in every plot control built here. A size
        /// of 10 becomes 13.5, and InitializePlotControlStatic multiplies that by a further 1.75
        /// when a height-to-width ratio is given, giving 23.625.
        /// </summary>
        private const double DefaultReportPlotFontScale = 1.35;
        /// <summary>
        /// Marker searched for in the Comment sample value by WriteProteinSampleInformation. The
        /// method name is the text between the end of this marker and the next
        /// WalkupMethodNameSuffix.
        /// </summary>
        private const string WalkupMethodNamePrefix = "Walkup method: '";
        private const string WalkupMethodNameSuffix = "'";
        /// <summary>
        /// One engine shared by every instance, created on first use through ReportEngine and not
        /// replaced or released anywhere here.
        /// </summary>
        static private ExcelReportEngine m_reportEngine = null;

        /// <summary>
        /// Writer for Report.xml. It is null until OpenIntermediateReportLocation and again after
        /// CloseIntermediateReportLocation. The Write helpers below write through it without a null
        /// check, so they may only run between those two calls.
        /// </summary>
        XmlTextWriter m_xmlTextWriter = null;
        /// <summary>
        /// Temporary folder for the current report, always ending in a directory separator so file
        /// names can be appended by plain concatenation. Image files, Report.xml and Options.xml
        /// all go here, and both engines receive this path.
        /// </summary>
        protected string m_tempReportLocation = null;
        private IAppState m_appState;
        protected Agilent.MassSpectrometry.DataAnalysis.IPSetPrintQualReportOptions m_generateReportSettings;
        private Agilent.MassSpectrometry.DataAnalysis.IPSetCommonReportSettings m_commonReportSettings;
        /// <summary>
        /// Output paths, without extensions, handed to the engines. It starts empty and is
        /// reassigned only when saving to a file or to PDF is on. When saving is off it keeps
        /// whatever an earlier report on the same instance stored.
        /// </summary>
        private string[] m_filesToSave = new string[] { };
        /// <summary>
        /// When set, SendReportToReportEngine waits for the engine with EndInvoke, so engine
        /// exceptions surface in the caller. The completion callbacks then leave EndInvoke to that
        /// caller.
        /// </summary>
        private bool m_waitTillExcelIsDone;
        /// <summary>
        /// Extra report options. Each is written to Options.xml as a Parameter whose id is the key
        /// and whose value is the object's ToString. The keys IncludeHeader and IncludeFooter are
        /// also read back as bools when the XSL engine runs.
        /// </summary>
        private Dictionary<string, object> m_customOptions = new Dictionary<string, object>();
        /// <summary>
        /// Fixed line styles for overlaid plots, keyed by a data item's
        /// DisplayPreferences.Description. While it is null, or for a description it does not
        /// contain, the overlay methods take the next entry from the user's line definitions
        /// instead.
        /// </summary>
        protected Dictionary<string, ILineDefinition> m_lineDefDict;
        /// <summary>
        /// Each Create…ImageFile method stores report-only PlotPreferences under this key in the
        /// item's DisplayPreferencesOverrides and removes them again in a finally block.
        /// InitializePlotControlStatic gives the same key to every plot control as
        /// OverridePlotPreferencesKey.
        /// </summary>
        private static readonly string ReportOverride = "ReportOveride"; // private only, used as key in dictionaries, fixed string

        #endregion

        #region Public Properties
        /// <summary>
        /// Excel Report Engine
        /// </summary>
        internal ExcelReportEngine ReportEngine
        {
            get
            {
                // The engine is created on the first read from any instance. Because the field is
                // static, errHandler is bound to OnReportError of that first instance. Later
                // engine errors are therefore reported through that instance's application state,
                // even when another generator started the report.
                if (m_reportEngine == null)
                {
                    m_reportEngine = new ExcelReportEngine();
                    m_reportEngine.errHandler += OnReportError;
                }

                return m_reportEngine;
            }
        }

        /// <summary>
        /// Stores the application state
        /// </summary>
        protected IAppState AppState
        {
            get { return m_appState; }
            set { m_appState = value; }
        }

        /// <summary>
        /// Report generation settings
        /// </summary>
        protected Agilent.MassSpectrometry.DataAnalysis.IPSetPrintQualReportOptions GenerateReportSettings
        {
            get { return m_generateReportSettings; }
            set { m_generateReportSettings = value; }
        }

        /// <summary>
        /// Common user specified report settings
        /// </summary>
        public Agilent.MassSpectrometry.DataAnalysis.IPSetCommonReportSettings CommonReportSettings
        {
            get { return m_commonReportSettings; }
            set { m_commonReportSettings = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appState">DA session method in memory</param>
        public BaseReportGenerator(IAppState appState, Agilent.MassSpectrometry.DataAnalysis.IPSetPrintQualReportOptions generateReportSettings, Agilent.MassSpectrometry.DataAnalysis.IPSetCommonReportSettings commonReportSettings)
        {
            // No argument is checked for null. A missing one fails later, at the first report step
            // that reads it.
            m_appState = appState;
            m_generateReportSettings = generateReportSettings;
            m_commonReportSettings = commonReportSettings;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Flag to wait until the report engine is done.
        /// </summary>
        public bool WaitTillExcelIsDone
        {
            // Despite its name, this flag controls waiting for both ExcelReportEngine and
            // XSLReportEngine.
            get { return m_waitTillExcelIsDone; }
            set { m_waitTillExcelIsDone = value; }
        } 
        #endregion

        #region Protected Methods

        /// <summary>
        /// Text writer to the XML file.
        /// </summary>
        protected System.Xml.XmlTextWriter XmlTextWriter
        {
            // Exposes the same field as m_xmlTextWriter, so writes through the property and
            // through the field go to the same Report.xml stream.
            get { return m_xmlTextWriter; }
            set { m_xmlTextWriter = value; }
        }

        /// <summary>
        /// Create the intermediate report location and open the report xml file
        /// </summary>
        /// <param name="reportType">Type of report chosen</param>
        /// <param name="analysisItems">Analysis items used for the report</param>
        protected void OpenIntermediateReportLocation(ReportStyleType reportType, IDataItem[] analysisItems)
        {
            // Output names are worked out before the folder exists because
            // CreateIntermediateReportLocation may name the folder after the first of them. When
            // neither saving option is on, m_filesToSave is left as it was.
            if (m_generateReportSettings.SaveReport || m_generateReportSettings.SaveReportToPDF)
            {
                m_filesToSave = GetFileNamesToSave(reportType, analysisItems);
            }

            // This sets m_tempReportLocation, which must happen before the writer below is opened
            // because Report.xml is created in that folder. The file is UTF-16 and indented; only
            // the XML declaration is written here, and every element comes from later Write calls.
            CreateIntermediateReportLocation(reportType, analysisItems, m_filesToSave);


            // create new Xml file
            m_xmlTextWriter = new System.Xml.XmlTextWriter(m_tempReportLocation + MainXMLFile, Encoding.Unicode);

            // use indenting for readability
            m_xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
            m_xmlTextWriter.Indentation = 3; // for indent 3 spaces

            // write the start of a document
            m_xmlTextWriter.WriteStartDocument();
        }

        /// <summary>
        /// Add to custom options, this option will be available to the xslt only
        /// </summary>
        /// <param name="key">Cumulative value of the lines</param>
        /// <param name="value">Value of the parameter</param>
        protected void AddToCustomOptions(string key, object value)
        {
            // A repeated key overwrites the earlier value instead of throwing. CreateOptionsFile
            // later calls ToString on every value, so a null value would fail there. IncludeHeader
            // and IncludeFooter must hold bools, because SendReportToReportEngine casts them.
            if (this.m_customOptions.ContainsKey(key))
            {
                this.m_customOptions[key] = value;
            }

            else
            {
                this.m_customOptions.Add(key, value);
            }
        }
        #endregion

        #region Generate Report

        /// <summary>
        /// Generate a report
        /// </summary>
        /// <param name="selectedAnalysis">Data analysis item selected for report</param>
        public void GenerateReport(IDataItem[] selectedAnalysis)
        {
            // Messages from mapped failures are collected so that one exception describing all of
            // them can be thrown after every requested report has been attempted.
            List<IUserMessage> exceptionMessages = new List<IUserMessage>();
            // With one report per data file, each item gets its own call and so its own folder,
            // XML files and engine run. A mapped failure for one file is recorded and the loop
            // goes on; any other exception leaves the loop at once.
            if (GenerateReportSettings.SeparateReportPerDataFile)
            {
                for (int i = 0; i < selectedAnalysis.Length; ++i)
                {
                    // Each call gets a one-element array, so inside the specialized report the
                    // selection is just that file.
                    IUserMessage exceptionMessage = GenerateReportAndMapExceptions(new IDataItem[] { selectedAnalysis[i] });
                    if (exceptionMessage != null)
                    {
                        exceptionMessages.Add(exceptionMessage);
                    }
                }
            }
            else
            {
                // All selected items go into one report. When the selection holds exactly one
                // item, a failure message names that file.
                IUserMessage exceptionMessage = GenerateReportAndMapExceptions(selectedAnalysis);
                if (exceptionMessage != null)
                {
                    exceptionMessages.Add(exceptionMessage);
                }
            }

            // Example: three files with separate reports, two of which hit an IOException, end
            // here with one MSDAApplicationException carrying two user messages. With no failures
            // nothing is thrown.
            if (exceptionMessages.Count > 0)
            {
                throw new Agilent.MassSpectrometry.DataAnalysis.MSDAApplicationException(exceptionMessages.ToArray());
            }
        }

        /// <summary>
        /// Runs one report and returns null on success. IOException, UnauthorizedAccessException
        /// and MSDAApplicationException become a ReportGenerationFailed message that carries the
        /// exception text; every other exception is rethrown unchanged.
        /// </summary>
        private IUserMessage GenerateReportAndMapExceptions(IDataItem[] analyses)
        {
            try
            {
                GenerateReportSpecialized(analyses);
                return null;
            }
            catch (Exception exception)
            {
                // These are errors that we do know from where they are coming from.
                if (exception is IOException || exception is UnauthorizedAccessException ||
                    exception is Agilent.MassSpectrometry.DataAnalysis.MSDAApplicationException)
                {
                    // With exactly one analysis the message also carries that file's display
                    // description. A null array or one with several items gets the generic form
                    // without a file name.
                    if (null != analyses && analyses.Length == 1)
                    {
                        return new Agilent.MassSpectrometry.DataAnalysis.UserMessage(0, string.Empty,
                                                                                      ProgramModule.Reports,
                                                                                      ReportGeneratorMessages.
                                                                                         ReportGenerationFailed_0_ForFile_1
                                                                                         ,
                                                                                      exception.Message,
                                                                                      analyses[0].DisplayPreferences.
                                                                                         Description);
                    }
                    return new Agilent.MassSpectrometry.DataAnalysis.UserMessage(0, string.Empty,
                                                                                  ProgramModule.Reports,
                                                                                  ReportGeneratorMessages.
                                                                                     ReportGenerationFailed_0,
                                                                                  exception.Message);
                }

                // A bare throw keeps the original stack trace for the exceptions that are not
                // mapped.
                throw;
            }
        }

        /// <summary>
        /// Generate specialized report
        /// </summary>
        /// <param name="selectedAnalysis">Data analysis item selected for report</param>
        protected virtual void GenerateReportSpecialized(Agilent.MassSpectrometry.DataAnalysis.IDataItem[] selectedAnalysis)
        {
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Draws random folder names under the intermediate data location until one does not exist,
        /// then creates it. m_tempReportLocation keeps the trailing separator added by
        /// GetTemporaryReportDirectoryPath.
        /// </summary>
        private void CreateDefaultIntermediateReportLocattion()
        {
            do
            {
                m_tempReportLocation = GetTemporaryReportDirectoryPath(m_appState);
            } while (Directory.Exists(m_tempReportLocation));

            Directory.CreateDirectory(m_tempReportLocation);
        }

        /// <summary>
        /// Method to create the options file to pass to the report generating xsl file.
        /// <remarks>
        /// This is not dependent on the data item/ analysis item selected.
        /// </remarks>
        /// </summary>
        private void CreateOptionsFile()
        {
            // Without a temporary folder there is nowhere to write, so the options file is skipped
            // and no error is raised.
            if (null == m_tempReportLocation) return;

            XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(m_tempReportLocation + OptionsXMLFile, Encoding.Unicode);

            // use indenting for readability
            xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
            xmlTextWriter.Indentation = 3; // for indent 3 spaces

            // write the start of a document
            xmlTextWriter.WriteStartDocument();
            // Layout: ReportOptions, then ParameterSet, then Parameters, then one Parameter per
            // option with an id attribute and a Value child. The three WriteEndElement calls after
            // the loop close these three wrappers in reverse order.
            xmlTextWriter.WriteStartElement("ReportOptions");

            xmlTextWriter.WriteStartElement("ParameterSet");

            // options will be here
            xmlTextWriter.WriteStartElement("Parameters");

            // Orientation
            xmlTextWriter.WriteStartElement("Parameter");
            xmlTextWriter.WriteAttributeString("id", "Orientation");
            // Orientation is written as the word Portrait or Landscape. Any value other than
            // Portrait counts as Landscape.
            if (ReportOrientationType.Portrait == m_commonReportSettings.Orientation)
            {
                xmlTextWriter.WriteElementString("Value", "Portrait");
            }
            else
            {
                xmlTextWriter.WriteElementString("Value", "Landscape");
            }
            xmlTextWriter.WriteEndElement();

            // Hide empty columns
            xmlTextWriter.WriteStartElement("Parameter");
            xmlTextWriter.WriteAttributeString("id", "HideEmptyColumns");
            // For the DA method summary report the HideEmptyColumns Parameter is written with no
            // Value child. Otherwise the bool is written in capitals, for example TRUE.
            if (this.GenerateReportSettings.ReportType != ReportStyleType.DAMethodSummaryReport)
            {
                xmlTextWriter.WriteElementString("Value",
                           m_commonReportSettings.HideEmptyColumns.ToString(CultureInfo.InvariantCulture).ToUpper(
                               CultureInfo.InvariantCulture));
            }
            xmlTextWriter.WriteEndElement();

            // Other report specific parameters
            foreach (KeyValuePair<string, object> customParam in m_customOptions)
            {
                xmlTextWriter.WriteStartElement("Parameter");
                xmlTextWriter.WriteAttributeString("id", customParam.Key);
                xmlTextWriter.WriteElementString("Value", customParam.Value.ToString());
                xmlTextWriter.WriteEndElement();
            }

            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndElement();

            // write the XML to file and close the writer
            xmlTextWriter.Flush();
            xmlTextWriter.Close();
            xmlTextWriter = null;

        }

        /// <summary>
        /// Returns the intermediate data location followed by a random name from
        /// Path.GetRandomFileName and a trailing separator. It neither checks nor creates the
        /// folder; CreateDefaultIntermediateReportLocattion repeats the call until the path is
        /// free.
        /// </summary>
        internal static string GetTemporaryReportDirectoryPath(IAppState appState)
        {
            string reportTempFolderPath = GetReportTempFolderPath(appState);

            string temporaryReportLocation = reportTempFolderPath + Path.GetRandomFileName() + Path.DirectorySeparatorChar;

            return temporaryReportLocation;
        }

        private static string GetReportTempFolderPath(IAppState appState)
        {
            // The intermediate report data parameter set is assumed to exist. The as cast is not
            // checked before IntermediateDataLocation is read.
            IPSetIntermediateReportData parameterSet = appState.GetParameterSet(QualAppSettingsMethod.ParamKeyIntermediateReportData) as IPSetIntermediateReportData;
            string intermediateDataLocation = parameterSet.IntermediateDataLocation;

            // Appends a separator when one is missing, so callers can concatenate names. A
            // location C:\Work becomes C:\Work\, while C:\Work\ is left unchanged.
            if (!intermediateDataLocation.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                intermediateDataLocation = intermediateDataLocation + Path.DirectorySeparatorChar;
            }
            return intermediateDataLocation;
        }

        /// <summary>
        /// Close intermediate report location
        /// </summary>
        protected void CloseIntermediateReportLocation()
        {
            // Flushing and closing make Report.xml complete on disk before any engine is started.
            // Clearing the field keeps a second Close from reaching the same writer.
            if (null != m_xmlTextWriter)
            {
                // write the XML to file and close the writer
                m_xmlTextWriter.Flush();
                m_xmlTextWriter.Close();
                m_xmlTextWriter = null;
            }
            // Options.xml is written last, so AddToCustomOptions calls made at any point before
            // this one are included. It is attempted even when no main writer was open.
            CreateOptionsFile();
        }
        /// <summary>
        /// Report an error raised by the Excel report engine
        /// </summary>
        /// <param name="reportException">Exception thrown by the report engine</param>
        public void OnReportError(Exception reportException)
        {
            // This is an event handler called from a non-UI thread that deals with the UI (creating a dialog

            // Log it and find the module and error info
            string path = DisplayUserMessage.WriteExceptionLog(reportException, "Excel thread exception");

            // The exception is logged first, and the returned log path is quoted in the fallback
            // messages. The checks below choose at most one user message. An
            // MSDAApplicationException with no messages results in nothing being reported at all.
            IUserMessage exceptionMessage = null;
            if (reportException is MSDAApplicationException)
            {
                // Only the first message of an application exception is shown; any further
                // messages are not reported.
                MSDAApplicationException exceptionForUserMessage = reportException as MSDAApplicationException;
                if (exceptionForUserMessage.UserMessages.Length > 0)
                {
                    exceptionMessage = exceptionForUserMessage.UserMessages[0];
                }
            }
            else
            {
                // Non-application exceptions are matched in this order: the COM error code for a
                // missing application, any InvalidCastException, the COM error code for a missing
                // add-in, then everything else. The last case gets the exception text and the log
                // path.
                COMException comException = reportException as COMException;
                // This exception error is thrown when the excel is not installed 
                // a regular excel winapp launch will also error out with this error msg
                if (null != comException && comException.ErrorCode == -2147221164)
                {
                    exceptionMessage = new Agilent.MassSpectrometry.DataAnalysis.UserMessage(0, string.Empty,
                                                           ProgramModule.Reports, ReportGeneratorMessages.Excel_Not_Installed);
                }

                // Other cominterop exceptions
                else if (reportException is System.InvalidCastException)
                {
                    // An InvalidCastException gets a message pointing only to the log file,
                    // without the exception text.
                    exceptionMessage = new Agilent.MassSpectrometry.DataAnalysis.UserMessage(0, string.Empty,
                                                           ProgramModule.Reports, ReportGeneratorMessages.ReportFailedWithLog_0,
                                                           path);
                }
                // Excel addin not installed
                else if (null != comException && comException.ErrorCode == -2146827284)
                {
                    exceptionMessage = new Agilent.MassSpectrometry.DataAnalysis.UserMessage(0, string.Empty,
                                                           ProgramModule.Reports, ReportGeneratorMessages.ExcelAddinNotInstalled);
                }
                else
                {
                    // Construct an exception message from what we have
                    exceptionMessage = new Agilent.MassSpectrometry.DataAnalysis.UserMessage(0, string.Empty,
                                                           ProgramModule.Reports, ReportGeneratorMessages.ReportFormatingFailedWithError_0_Log_1,
                                                           reportException.Message, path);
                }
            }

            if (exceptionMessage != null)
            {
                // ThreadErrorReporter is used because this handler runs on the engine's thread
                // rather than the thread that started the report.
                m_appState.ThreadErrorReporter.ReportUserMessage(exceptionMessage);
            }
        }

        /// <summary>
        /// Hands the finished folder to a report engine. It must run after
        /// CloseIntermediateReportLocation, because the engines get m_tempReportLocation, where
        /// Report.xml and Options.xml lie, together with m_filesToSave. Both engines start through
        /// BeginInvoke, so unless WaitTillExcelIsDone is set this method returns while the report
        /// is still being produced.
        /// </summary>
        protected void SendReportToReportEngine(ReportStyleType reportType, IDataItem[] analysisItems)
        {
            IPSetIntermediateReportData intermediateReportData = m_appState.GetParameterSet(QualAppSettingsMethod.ParamKeyIntermediateReportData) as IPSetIntermediateReportData;
            // The folder is passed for deletion unless the settings keep intermediate report
            // directories. The same setting decided in CreateIntermediateReportLocation whether
            // the folder got a readable or a random name.
            bool deleteTemporaryFolder = !intermediateReportData.KeepIntermediateReportDirectories;

            // If we are not supposed to output the report, then don't do the report
            if (!m_generateReportSettings.PrintReport &&
                !m_generateReportSettings.PrintPreview &&
                !m_generateReportSettings.SaveReport &&
                !m_generateReportSettings.SaveReportToPDF)
            {
                // With no print, preview, file or PDF output requested, no engine runs and the
                // folder stays as written.
                return;
            }

            IPSetReportTemplateSelection p = m_appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection) as IPSetReportTemplateSelection;
            // The preferred engine decides which template extensions are tried below and, through
            // GetTemplateName, which template name is looked up.
            ReportTemplateEngine defaultTemplate = p.PSetAvailableReportTemplates.Engine;

            // isExcelReport starts true and is cleared only when an .xslt template is chosen.
            // Exactly one of the two branches below therefore runs.
            bool isXslEngine = (defaultTemplate == ReportTemplateEngine.XSL);
            bool isExcelReport = true;
            bool isXslReport = false;

            // file name (without extension) to the template
            string templateName = GetTemplateName(reportType);
            // TemplatePath has no extension yet; the probes below add one.
            string TemplatePath = Path.Combine(GetTemplateFolder(), templateName);

            string filename = string.Empty;
            // Probe order: .xltx, then .xlt, both only when XSL is not the preferred engine, then
            // .xslt. With the Excel engine preferred and only an .xslt file present, the XSL path
            // runs. With XSL preferred, .xltx and .xlt files are ignored. If nothing matches,
            // filename stays empty and the Excel branch runs with it.
            if (!isXslEngine && File.Exists(TemplatePath + ".xltx"))
            {
                filename = TemplatePath + ".xltx";
            }
            else if (!isXslEngine && File.Exists(TemplatePath + ".xlt"))
            {
                filename = TemplatePath + ".xlt";
            }
            else if (File.Exists(TemplatePath + ".xslt"))
            {
                isXslReport = true;
                isExcelReport = false;
                filename = TemplatePath + ".xslt";
            }

            if (isXslReport)
            {
                // A header or footer is skipped only when its option exists and is false; when
                // absent they are kept. A value that is not a bool throws InvalidCastException
                // here, before the try block.
                bool skipHeader = (m_customOptions.ContainsKey("IncludeHeader") && !(bool)m_customOptions["IncludeHeader"]);
                bool skipFooter = (m_customOptions.ContainsKey("IncludeFooter") && !(bool)m_customOptions["IncludeFooter"]);

                try
                {
                    // XSLReportEngine.GenerateReport is static and runs on a thread-pool thread
                    // through the delegate's BeginInvoke. OnGenerateReportDone receives the
                    // completion.
                    XSLReportEngine.GenerateReportDelegate invoker = new XSLReportEngine.GenerateReportDelegate(XSLReportEngine.GenerateReport);

                    AsyncCallback callback = new AsyncCallback(OnGenerateReportDone);

                    // Print preview is passed only together with printing, so PrintPreview alone
                    // yields false. Landscape is passed as a bool, followed by the page size and
                    // the header and footer flags computed above.
                    IAsyncResult res = invoker.BeginInvoke(m_tempReportLocation, filename,
                                                            m_filesToSave, false, string.Empty,
                                                            m_generateReportSettings.PrintReport,
                                                            (m_generateReportSettings.PrintReport && m_generateReportSettings.PrintPreview),
                                                            m_generateReportSettings.PrinterName,
                                                            deleteTemporaryFolder,
                                                            m_commonReportSettings.Orientation == ReportOrientationType.Landscape,
                                                            m_commonReportSettings.PageSize,
                                                            skipHeader, skipFooter,
                                                            callback, null);

                    // Waiting makes EndInvoke rethrow any engine exception into the catch below.
                    // The callback then sees the flag and does not call EndInvoke a second time.
                    if (m_waitTillExcelIsDone)
                    {
                        invoker.EndInvoke(res);
                    }
                    
                }
                catch (Exception ex)
                {
                    // Any exception that occurs in the callback thread is embedded in the async result, and can only be got at in the callback before the report delegate is released
                    ReportXSLError(ex);
                }
            }
            // Runs whenever no .xslt template was chosen, including the case where no template
            // file was found and filename is empty.
            if (isExcelReport)
            {
                // The delegate targets CreateReportNew on the shared static engine. The false
                // passed below is its useBlockingCall argument.
                ReportDelegate invoker = new ReportDelegate(ReportEngine.CreateReportNew);

                AsyncCallback callback = new AsyncCallback(OnReportAsyncCallback);

                // Preview is passed only together with printing, as in the XSL branch. The save
                // flags and m_filesToSave tell the engine what to write.
                IAsyncResult res = invoker.BeginInvoke(
                    filename, m_tempReportLocation,
                    m_generateReportSettings.PrintReport,
                    (m_generateReportSettings.PrintReport && m_generateReportSettings.PrintPreview),
                    m_generateReportSettings.PrinterName,
                    m_generateReportSettings.SaveReport,
                    m_generateReportSettings.SaveReportToPDF,
                    m_filesToSave,
                    deleteTemporaryFolder,
                    false,
                    callback,
                    null
                    );

                // Unlike the XSL branch there is no catch here. With waiting on, an engine
                // exception propagates to whoever called this method.
                if (m_waitTillExcelIsDone)
                {
                    invoker.EndInvoke(res);
                }
            }
        }

        /// <summary>
        /// Method to call XSLReportEngine's next method
        /// </summary>
        /// <param name="asyncResult"></param>
        protected void OnGenerateReportDone(IAsyncResult asyncResult)
        {
            // Runs on the thread that finished the engine call. EndInvoke may be called only once
            // per call. It is skipped when the caller already did so or will do so because
            // WaitTillExcelIsDone is set. Otherwise calling it here surfaces the engine's
            // exception, which goes to ReportXSLError.
            try
            {
                // The cast relies on the result coming from a delegate BeginInvoke. Its
                // IAsyncResult is a remoting AsyncResult, which exposes the original delegate and
                // the EndInvokeCalled flag.
                AsyncResult ar = (AsyncResult)asyncResult;

                if (!ar.EndInvokeCalled && !m_waitTillExcelIsDone)
                {
                    XSLReportEngine.GenerateReportDelegate report = ar.AsyncDelegate as XSLReportEngine.GenerateReportDelegate;

                    report.EndInvoke(asyncResult);
                }

            }
            catch (Exception exception)
            {
                ReportXSLError(exception);
            }
        }

        /// <summary>
        /// Report any error that happened somewhere during the XSL process
        /// However, in this method we mostly should just catch any errors the one is expecting
        /// </summary>
        /// <param name="exception">Exception thrown</param>
        protected void ReportXSLError(Exception exception)
        {
            // The exception is logged first so that the log path can go into the fallback message.
            string path = DisplayUserMessage.WriteExceptionLog(exception, "XSL exception");

            IUserMessage exceptionMessage = null;
            // An application exception supplies its first user message. When it has none, the raw
            // exception goes to ReportException at the end instead.
            MSDAApplicationException exceptionForUserMessage = exception as MSDAApplicationException;
            if (exceptionForUserMessage != null)
            {
                if (exceptionForUserMessage.UserMessages.Length > 0)
                {
                    exceptionMessage = exceptionForUserMessage.UserMessages[0];
                }
            }
            else
            {
                // Any other exception type becomes a ReportGenerationFailed message with the
                // exception text and the log path.
                exceptionMessage = new Agilent.MassSpectrometry.DataAnalysis.UserMessage(0, string.Empty,
                       ProgramModule.Reports, ReportGeneratorMessages.ReportGenerationFailed_0_Log_1,
                       exception.Message, path);
            }

            if (exceptionMessage != null)
            {
                m_appState.ThreadErrorReporter.ReportUserMessage(exceptionMessage);
            }
            else
            {
                m_appState.ThreadErrorReporter.ReportException(exception);
            }
        }

        /// <summary>
        /// Creates the folder that receives Report.xml, Options.xml and the images, and stores its
        /// path with a trailing separator in m_tempReportLocation.
        /// </summary>
        private void CreateIntermediateReportLocation(ReportStyleType reportType, IDataItem[] analysisItems, string[] filesToSave)
        {
            IPSetIntermediateReportData parameterSet = m_appState.GetParameterSet(QualAppSettingsMethod.ParamKeyIntermediateReportData) as IPSetIntermediateReportData;

            // When intermediate folders are deleted afterwards, and always for the protein table
            // report, a random folder name is used.
            if (!parameterSet.KeepIntermediateReportDirectories || reportType == ReportStyleType.ProteinTableReport)
            {
                CreateDefaultIntermediateReportLocattion();
                return;
            }

            // Folders that are kept get a readable name: the report type's enum name, replaced by
            // the name of the first output file when one exists.
            string reportDirPreName = reportType.ToString();
            if (m_generateReportSettings.SaveReport || m_generateReportSettings.SaveReportToPDF)
            {
                if (filesToSave.Length > 0) reportDirPreName = Path.GetFileNameWithoutExtension(filesToSave[0]);
            }
            else
            {
                // When nothing is saved, output names are computed here only to name the folder;
                // m_filesToSave itself is not changed.
                string[] tmpFilesToSave = GetFileNamesToSave(reportType, analysisItems);
                if (tmpFilesToSave.Length > 0) reportDirPreName = Path.GetFileNameWithoutExtension(tmpFilesToSave[0]);
            }

            string intermediateDataLocation = GetReportTempFolderPath(AppState);

            int nextAvailFolderNameSuffix = 0;
            string fullReportDirPath;
            do
            {
                // Tries Base, then Base_Temp_1, Base_Temp_2 and so on until a name is free. For
                // example, with Sample1 and Sample1_Temp_1 already present, the folder becomes
                // Sample1_Temp_2.
                fullReportDirPath = intermediateDataLocation + reportDirPreName;
                if (nextAvailFolderNameSuffix > 0) fullReportDirPath = fullReportDirPath + "_Temp_" + nextAvailFolderNameSuffix.ToString(NumberFormatInfo.InvariantInfo);
                ++nextAvailFolderNameSuffix;

            } while (Directory.Exists(fullReportDirPath));

            // Create the directory
            Directory.CreateDirectory(fullReportDirPath);
            // The trailing separator keeps the rule that later code appends file names directly to
            // this path.
            m_tempReportLocation = fullReportDirPath + Path.DirectorySeparatorChar;
        }


        /// <summary>
        /// Returns output paths without extensions, one per report file the engine should write.
        /// Each is made unique by GetOverwritableFileName unless overwriting is allowed. An empty
        /// selection gives an empty array for the data-file report types.
        /// </summary>
        private string[] GetFileNamesToSave(ReportStyleType reportType, Agilent.MassSpectrometry.DataAnalysis.IDataItem[] analysisItems)
        {
            // The method summary report is named after the current DA method folder, without its
            // extension, inside the chosen report directory.
            if (ReportStyleType.DAMethodSummaryReport == reportType)
            {
                string methodName = Path.GetFileNameWithoutExtension(AppState.CurrentDAMethod.MethodDirectoryPath);
                return new string[] { GetOverwritableFileName(m_generateReportSettings.SpecifiedReportDirectory, methodName, ReportStyleType.DAMethodSummaryReport) };
            }
            else if (ReportStyleType.AcquisitionMethodReport == reportType)
            {
                // The acquisition method report uses only the first selected analysis. A trailing
                // .d is removed, so Run01.d becomes Run01.
                string methodName = (analysisItems[0].DataObj as IAnalysis).Name;
                if (methodName.EndsWith(".d"))
                {
                    methodName = methodName.Substring(0, methodName.Length - 2);
                }
                return new string[] { GetOverwritableFileName(m_generateReportSettings.SpecifiedReportDirectory, methodName, ReportStyleType.AcquisitionMethodReport) };
            }

            // One combined accuracy report saved outside the data files gets a single name based
            // on MultiDataFile.
            bool isSingleReportForMultipleDataFiles = IsSingleReportForMultipleDataFiles(reportType, analysisItems);
            if (isSingleReportForMultipleDataFiles && !m_generateReportSettings.SaveReportInsideDataFile)
            {
                return new string[] { GetOverwritableFileName(m_generateReportSettings.SpecifiedReportDirectory, "MultiDataFile",  reportType) };
            }

            // Else layout output paths for all data files
            List<string> filesToSave = new List<string>();
            // Otherwise one path is returned per analysis. Saved inside data files, each goes into
            // a Reports folder under its data file. A combined report then uses MultiDataFile as
            // the base name in each of those folders; otherwise the base name is the data file
            // name without extension.
            for (int i = 0; i < analysisItems.Length; ++i)
            {
                IAnalysis dataFile = analysisItems[i].DataObj as IAnalysis;

                // Determine folder name
                string folderName;
                if (m_generateReportSettings.SaveReportInsideDataFile)
                {
                    folderName = dataFile.FilePath + Path.DirectorySeparatorChar + "Reports";
                }
                else
                {
                    folderName = m_generateReportSettings.SpecifiedReportDirectory;
                }

                // Determine base name for file
                string baseFilename;
                if (isSingleReportForMultipleDataFiles)
                {
                    baseFilename = "MultiDataFile";
                }
                else
                {
                    baseFilename = Path.GetFileNameWithoutExtension(dataFile.FilePath);
                }
                filesToSave.Add(GetOverwritableFileName(folderName, baseFilename, reportType));
            }

            return filesToSave.ToArray();
        }

        /// <summary>
        /// It is determined to be a single report we are generating for all data files if
        /// the report type is one of the report types that can be a single report for more than one data file
        /// AND we are only to save that single report for more than one data file
        /// AND there is more than one data file in the selection
        /// </summary>
        /// <param name="reportType">Report type we are generating</param>
        /// <returns></returns>
        private bool IsSingleReportForMultipleDataFiles(ReportStyleType reportType, IDataItem[] analysisItems)
        {
            // Only the TIC and spectrum accuracy reports can combine files, and only when more
            // than one item is selected and separate reports per file are off. Every other case
            // returns false.
            if (ReportStyleType.TICAccuracyReport == reportType || ReportStyleType.SpectrumAccuracyReport == reportType)
            {
                if (analysisItems.Length > 1 && !m_generateReportSettings.SeparateReportPerDataFile)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Method to get a new filename, if the overwrite is false, if overwrite it will return the same filename.
        /// </summary>
        /// <param name="sourceFilePath">Source file name</param>
        /// <returns>Returns a new file name if overwrite is false</returns>
        protected string GetOverwritableFileName(string sourceFolder, string fileNamePrefix, ReportStyleType reportType)
        {
            const string suffixSeparator = "_";

            // If the directory does not exist, then we need to create it.
            try
            {
                // The target folder is created if it is missing, so the existence checks below and
                // the later save have a place to work in. An IOException from this, or from the
                // file listing, goes to the caller.
                if (!Directory.Exists(sourceFolder))
                {
                    Directory.CreateDirectory(sourceFolder);
                }

                // See if we are just to generate the base name or generate a new name above anything that already exists
                string newBaseFilename = sourceFolder + Path.DirectorySeparatorChar + fileNamePrefix + suffixSeparator + GetTemplateName(reportType);

                // With overwriting allowed, the plain folder\prefix_template path is returned even
                // when files with that name already exist.
                if (m_generateReportSettings.OverwriteExistingReport)
                {
                    // We are simply to return the base name plus extension and not worry about what current files might be overwritten
                    return newBaseFilename;
                }

                // We have to see if the new base name already exists so that we can determine what the suffix should be
                bool firstTime = true;
                // Tries prefix_template first, then prefix_template_1, _2 and so on.
                // Directory.GetFiles with the pattern name.* treats a file of any extension as
                // taken. With Sample1_Rep.xlsx present the result is Sample1_Rep_1, unless some
                // Sample1_Rep_1 file exists too.
                int suffixNumber = 1;
                string retBaseFilename = fileNamePrefix + suffixSeparator + GetTemplateName(reportType);
                string pureBaseFilename;
                string[] existingFiles = new string[] { };
                do
                {
                    if (firstTime)
                    {
                        pureBaseFilename = retBaseFilename;
                        firstTime = false;
                    }
                    else
                    {
                        pureBaseFilename = retBaseFilename + suffixSeparator + suffixNumber.ToString(NumberFormatInfo.InvariantInfo);
                        suffixNumber += 1;
                    }
                    existingFiles = Directory.GetFiles(sourceFolder, pureBaseFilename + ".*");
                } while (existingFiles.Length != 0);

                // Folder, separator and chosen name, with no extension. No file is created here,
                // so two calls made before anything is saved can return the same name.
                return sourceFolder + Path.DirectorySeparatorChar + pureBaseFilename;
            }
            catch (IOException)
            {
                throw;
            }
        }


        /// <summary>
        /// Method to call ExcelReportEngine's BeginInvoke method.
        /// </summary>
        /// <param name="asyncResult"></param>
        private void OnReportAsyncCallback(IAsyncResult asyncResult)
        {
            // Same protocol as OnGenerateReportDone, but for ExcelReportEngine. A failure is
            // passed to ReportException unchanged instead of being turned into a user message.
            try
            {
                AsyncResult ar = (AsyncResult)asyncResult;

                if (!ar.EndInvokeCalled && !m_waitTillExcelIsDone)
                {
                    ReportDelegate report = ar.AsyncDelegate as ReportDelegate;

                    report.EndInvoke(asyncResult);
                }

            }
            catch (Exception exception)
            {
                m_appState.ThreadErrorReporter.ReportException(exception);
            }
        }

        /// <summary>
        /// Method to get the full template path.
        /// </summary>
        /// <param name="reportType">Report type chosen</param>
        /// <returns>full path of the template</returns>
        protected string GetTemplateFilename(ReportStyleType reportType)
        {
            // The acquisition method report gets .rdlc and every other type .xlt. GetTemplateName
            // throws for an unsupported type before any extension is added.
            string fileName = GetTemplateName(reportType);

            if (reportType == ReportStyleType.AcquisitionMethodReport)
            {
                fileName += ".rdlc";
            }
            else
            {
                fileName += ".xlt";
            }

            return fileName;
        }

        /// <summary>
        /// Method return the template name with out file name.
        /// </summary>
        /// <param name="reportType">Report type chosen</param>
        /// <returns></returns>
        protected virtual string GetTemplateName(ReportStyleType reportType)
        {
            // Template names come from the report template selection. For the three report types
            // that have two variants, the XSL name is used only when XSL is the preferred engine.
            IPSetReportTemplateSelection p = m_appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection) as IPSetReportTemplateSelection;
            ReportTemplateEngine defaultTemplate = p.PSetAvailableReportTemplates.Engine;

            bool isExcelReport = (defaultTemplate != ReportTemplateEngine.XSL);
            switch (reportType)
            {
                case ReportStyleType.TICAccuracyReport:
                    return isExcelReport ? p.AnalysisReportTemplate : p.AnalysisReportTemplateXSL;

                case ReportStyleType.SpectrumAccuracyReport:
                    return isExcelReport ? p.CompoundReportTemplate : p.CompoundReportTemplateXSL;

                case ReportStyleType.DAMethodSummaryReport:
                    return isExcelReport ? p.DAMethodReportTemplate : p.DAMethodReportTemplateXSL;

                case ReportStyleType.AcquisitionMethodReport:
                    // The acquisition method report uses one template name for both engines, and
                    // the protein table report always uses the fixed name Graphics.
                    return p.AcqMethodReportTemplate;

                case ReportStyleType.ProteinTableReport:
                    return "Graphics";
 
                default:
                    // Any other report type is rejected, with its enum name as the message.
                    throw new ArgumentException(reportType.ToString());
            }
        }

        /// <summary>
        /// Returns the select expression of a top-level xsl:variable with the given name in the
        /// spectrum accuracy XSL template. It returns an empty string when XSL is not preferred,
        /// the .xslt file is missing, or no such variable exists. The text is not evaluated, so for
        /// select="'5'" the result keeps the quotes.
        /// </summary>
        protected string GetXSLReportVariable(string variableName)
        {
            string templateName = GetTemplateName(ReportStyleType.SpectrumAccuracyReport);

            IPSetReportTemplateSelection p = m_appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection) as IPSetReportTemplateSelection;
            ReportTemplateEngine defaultTemplate = p.PSetAvailableReportTemplates.Engine;

            if (defaultTemplate != ReportTemplateEngine.XSL)
            {
                return string.Empty;
            }

            string filename = System.IO.Path.Combine(GetTemplateFolder(), templateName + ".xslt");
            if (!File.Exists(filename))
            {
                return string.Empty;
            }

            using (System.Xml.XmlTextReader r = new System.Xml.XmlTextReader(filename))
            {
                // A null resolver keeps the reader from fetching external entities or DTDs
                // referenced by the template.
                r.XmlResolver = null;
                System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(r);
                System.Xml.XPath.XPathNavigator nav = doc.CreateNavigator();
                // The xsl prefix is bound to whatever namespace the root element uses, so the
                // query matches only when the root is a stylesheet element in that namespace.
                nav.MoveToFirstChild();
                System.Xml.XmlNamespaceManager ns = new System.Xml.XmlNamespaceManager(nav.NameTable);
                ns.AddNamespace("xsl", nav.NamespaceURI);
                string expression = string.Format("/xsl:stylesheet/xsl:variable[@name=\"{0}\"]", variableName);
                System.Xml.XPath.XPathNavigator foundvar = nav.SelectSingleNode(expression, ns);
                if (foundvar == null)
                {
                    return string.Empty;
                }
                return foundvar.GetAttribute("select", "");
            }
        }

        #region PlotWriting

        /// <summary>
        /// Method to write chromatogram xml element
        /// <remarks>
        /// This method is a terminal node.
        /// The values which go into this report does not change no mater what method we chose.
        /// </remarks>
        /// </summary>
        /// <param name="diChrom">IDataItem from chromatogram</param>
        /// <param name="writePeakTable">Flage to indicate if to write the peak table</param>
        /// <param name="writeSignalToNoise">Flag to indicate if to write signal to noise</param>
        /// <param name="extraElementsToWrite">key value pair to write extra element required by the report</param>
        protected void WriteChromatogram(IDataItem diChrom, bool writePeakTable, bool writeSignalToNoise, Dictionary<string, string> extraElementsToWrite, int plotWidth = 0)
        {
            // Only extracted chromatograms are accepted; other item types throw before anything is
            // written.
            if (diChrom.ItemType != ItemType.ExtractedChromatogram)
            {
                throw new ArgumentException("Chromatogam expected");
            }

            // Element order inside Chromatogram: ItemID, ChromHeader, PlotImage, optional
            // ChromPeakList and SignalToNoiseResults, then the extra elements. The same extra
            // elements are also repeated inside the header, image, peak and noise elements.
            m_xmlTextWriter.WriteStartElement("Chromatogram");

            m_xmlTextWriter.WriteElementString("ItemID", diChrom.ItemID.ToString(NumberFormatInfo.InvariantInfo));

            // The header is left out completely when the data object is not an IMSChromatogram.
            WriteChromHeader(diChrom, extraElementsToWrite);

            // Add the plot image in 
            // with export grid lines
            ExportPlotGraphic(diChrom, ExportedImageType.EMF, diChrom.ItemID, extraElementsToWrite, plotWidth);

            // Add the peak list
            if (writePeakTable)
            {
                XmlTextWriter.WriteStartElement("ChromPeakList");
                // false means no compound database search attributes are looked up for
                // chromatogram peaks.
                WritePlotPeakTable(diChrom, diChrom.ItemID, false, extraElementsToWrite);
                XmlTextWriter.WriteEndElement();
            }

            // Add the noise results
            if (writeSignalToNoise)
            {
                // Nothing is added when the chromatogram has no noise result.
                WriteSignalToNoiseResults(diChrom, diChrom.ItemID, extraElementsToWrite);
            }

            if (null != extraElementsToWrite)
            {
                foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                {
                    XmlTextWriter.WriteElementString(pair.Key, pair.Value);
                }
            }

            m_xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Method to write the similarity curve xml element
        /// </summary>
        protected void WriteSimilarityCurve(IDataItem diChrom, Dictionary<string, string> extraElementsToWrite)
        {
            // Add the similarity curve image in 
            // with export grid lines
            ExportSimilarityPlotGraphic(diChrom, ExportedImageType.EMF, extraElementsToWrite);
        }

        /// <summary>
        ///Method to write Spectrum xml element 
        /// </summary>
        /// <remarks>
        /// This method is a terminal node.
        /// The values which go into this report does not change no mater what method we chose.
        /// </remarks>
        /// <param name="diSpec">IDataItem of spectrum</param>
        /// <param name="withPeaks">Flag to indicate if to write spectrum peak list</param>
        /// <param name="withLibrarySpectrum">Flag to indicate if to write library spectrum</param>
        /// <param name="withDiffSpectrum">Flag to indicate if to write diff spectrum</param>
        /// <param name="withResults">Flag to indicate if to write spectrum results</param>
        /// <param name="extraElementsToWrite">key value pair to write extra elements</param>
        protected void WriteSpectrum(IDataItem spectrum,
                                     bool withPeaks, bool withLibrarySpectrum, bool withDiffSpectrum, bool withResults,
                                     Dictionary<string, string> extraElementsToWrite)
        {
            // Element order inside Spectrum: ItemID, SpectrumHeader, PlotImage, optional
            // MSPeakList, structure and library images, optional results, then the extra elements.
            m_xmlTextWriter.WriteStartElement("Spectrum");
            m_xmlTextWriter.WriteElementString("ItemID", spectrum.ItemID.ToString(NumberFormatInfo.InvariantInfo));

            // Add the spectrum header
            WriteSpectrumHeader(spectrum, extraElementsToWrite);

            // Add the plot image in 
            // with export grid lines
            ExportPlotGraphic(spectrum, ExportedImageType.EMF, spectrum.ItemID, extraElementsToWrite);

            // Add spectrum peak list
            if (withPeaks)
            {
                XmlTextWriter.WriteStartElement("MSPeakList");
                // true adds, to each peak, the database search attributes of the hit list matching
                // that peak's centre.
                WritePlotPeakTable(spectrum, spectrum.ItemID, true, extraElementsToWrite);
                XmlTextWriter.WriteEndElement();
            }

            // Structure and library images are attempted whatever withResults says.
            // ExportLibrarySpectrum writes nothing when both library flags are false.
            ExportStructureInformation(spectrum);
            ExportLibrarySpectrum(spectrum, withLibrarySpectrum, withDiffSpectrum);

            IMassSpectrum massSpec;
            IFormulaCalculatorResults formulaResults;
            // Results are written only for mass spectra: the first formula calculator result, then
            // compound database searches and library search results.
            if (withResults)
            {
                massSpec = spectrum.InnerDataObject as IMassSpectrum;
                if (massSpec != null)
                {
                    // Add neutral losses
                    foreach (IResult result in ((IFXData)massSpec).ResultList)
                    {
                        // Only the first formula calculator result in the list is written; the
                        // break ends the scan.
                        formulaResults = result as IFormulaCalculatorResults;
                        if (formulaResults != null)
                        {
                            ComplexType complexType = GetFormulaCalculatorResults(formulaResults);
                            // Add the foreign key
                            complexType.AddForeignKey("ItemID", spectrum.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                            complexType.WriteToXml(XmlTextWriter);
                            break;
                        }
                    }

                    // Add compound searches
                    WriteDbSearchTable(spectrum, "ItemID", spectrum.ItemID);

                    // Add library search
                    WriteLibrarySearchResults(spectrum, withLibrarySpectrum, withDiffSpectrum);
                }
            }

            // The extra elements close the Spectrum element and come after any results.
            if (null != extraElementsToWrite)
            {
                foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                {
                    XmlTextWriter.WriteElementString(pair.Key, pair.Value);
                }
            }

            XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Method to write the spectrum header 
        /// </summary>
        /// <remarks>
        /// Not a terminal node in the xml
        /// </remarks>
        /// <param name="diSpec">Data item of spectrum</param>
        /// <param name="extraElementsToWrite">Key value pair to to write</param>
        protected void WriteSpectrumHeader(IDataItem diSpec, Dictionary<string, string> extraElementsToWrite)
        {
            // SpectrumHeader holds the report ID, an optional SourceLink, MS settings for mass
            // spectra, and the extra elements.
            XmlTextWriter.WriteStartElement("SpectrumHeader");
            XmlTextWriter.WriteElementString("ItemID", diSpec.ItemID.ToString(NumberFormatInfo.InvariantInfo));

            // SourceLink is left out when the spectrum has no source chromatogram.
            string sourceLinkString = GetSourceLinkString(diSpec);
            if (sourceLinkString != string.Empty)
            {
                XmlTextWriter.WriteElementString("SourceLink", sourceLinkString);
            }

            IMassSpectrum massSpecObj = diSpec.InnerDataObject as IMassSpectrum;
            if (massSpecObj != null)
            {
                // Infusion data gets an empty FragmentorVoltage. GetSeparationTechnique throws if
                // the spectrum's data file item cannot be found.
                SeparationTechnique separationType = GetSeparationTechnique(diSpec);
                if (separationType == SeparationTechnique.Infusion)
                {
                    XmlTextWriter.WriteElementString("FragmentorVoltage", string.Empty);
                }
                else
                {
                    // Invariant formatting writes 1.5 with a period whatever the user's culture
                    // is.
                    XmlTextWriter.WriteElementString("FragmentorVoltage", 
                        massSpecObj.Description.MSDetails.FragmentorVoltage.ToString(NumberFormatInfo.InvariantInfo));
                }
                XmlTextWriter.WriteElementString("CollisionEnergy",
                                                 massSpecObj.Description.MSDetails.CollisionEnergy.ToString(
                                                     NumberFormatInfo.InvariantInfo));
                // The ionization mode is reduced to a supported mode by MsUtilities before its
                // display string is written.
                XmlTextWriter.WriteElementString("IonizationMode",
                     MsUtilities.GetSupportedIonizationMode(massSpecObj.Description.MSDetails.IonizationMode).GetEnumString(true));

            }
            if (null != extraElementsToWrite)
            {
                foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                {
                    XmlTextWriter.WriteElementString(pair.Key, pair.Value);
                }
            }

            XmlTextWriter.WriteEndElement();
        }

        private string GetSourceLinkString(IDataItem dataItem)
        {
            // Both attributes are parsed as integers, with -1 meaning not set. A stored text that
            // is not a number throws here.
            int sourceChromId = Convert.ToInt32(AppState.GetAttributeValue(dataItem.ItemID, DataItemXMLAttrs.SourceChromatogramID), NumberFormatInfo.InvariantInfo);
            int sourcePeakId = Convert.ToInt32(AppState.GetAttributeValue(dataItem.ItemID, DataItemXMLAttrs.SourcePeakID), NumberFormatInfo.InvariantInfo);

            // No source chromatogram means no link text at all.
            if (-1 == sourceChromId)
            {
                return string.Empty;
            }

            string chromLabel = AppState.GetDataItem(sourceChromId).DisplayPreferences.Description;
            // A source chromatogram without a source peak gives only the chromatogram label.
            if (-1 == sourcePeakId)
            {
                return chromLabel;
            }

            IDataItem diChrom = AppState.GetDataItem(sourceChromId);
            // Peak positions are looked up only for extracted chromatograms; other source types
            // fall back to the label.
            if (diChrom.ItemType != ItemType.ExtractedChromatogram)
            {
                return chromLabel;
            }

            IChromatogram chrom = diChrom.DataObj as IChromatogram;

            // IndexFromID counts from 0, so one is added. A source peak at index 2 appears as peak
            // 3 in the text.
            int peakIndex = chrom.PeakList.IndexFromID(sourcePeakId) + 1;

            // Formatted with the invariant culture from the Peak_0_In_1 resource, with the 1-based
            // index and the chromatogram label as arguments.
            return string.Format(CultureInfo.InvariantCulture, Agilent.MassSpectrometry.Properties.Resources.Peak_0_In_1, peakIndex, chromLabel);
        }

        /// <summary>
        /// Get the seperation technique of the given data item
        /// </summary>
        /// <param name="dataItem">Data item to look for</param>
        /// <returns>Separation technique</returns>
        protected SeparationTechnique GetSeparationTechnique(IDataItem dataItem)
        {
            // Looks up the separation technique through the item's data source, which is its data
            // file item. Only chromatograms and spectra are accepted. Any other type, a missing
            // data file item, or one whose data object is not an IAnalysis throws
            // ArgumentException.
            SeparationTechnique type = SeparationTechnique.Unknown;

            if (dataItem.ItemType == ItemType.ExtractedChromatogram || dataItem.ItemType == ItemType.Spectrum)
            {
                IDataItem diABFile = AppState.GetDataItem(dataItem.DataSourceID);
                if (diABFile != null)
                {
                    IAnalysis analysis = diABFile.DataObj as IAnalysis;
                    if (analysis != null)
                    {
                        type = analysis.DataAccess.FileInformation.SeparationTechnique;
                    }
                    else
                    {
                        throw new ArgumentException("Data file item not found.");
                    }
                }
                else
                {
                    throw new ArgumentException("Data file item not found.");
                }
            }
            else
            {
                throw new ArgumentException("Unsupported data item type:" + dataItem.ItemType.ToString());
            }
            return type;
        }

        /// <summary>
        /// Method to write chromatogram header xml element
        /// </summary>
        /// <remarks>
        /// Not a terminal node in the xml 
        /// </remarks>
        /// <param name="diChrm">IDataItem of chromatogram to be used for the Xml generation</param>
        /// <param name="extraElementsToWrite">key value pair to write</param>
        private void WriteChromHeader(IDataItem diChrm, Dictionary<string, string> extraElementsToWrite)
        {
            IMSChromatogram chrom = diChrm.DataObj as IMSChromatogram;
            if (chrom == null)
            {
                return;
            }

            // Throws for a chromatogram whose data file item cannot be found, before any header
            // element is started.
            SeparationTechnique separationType = GetSeparationTechnique(diChrm);

            XmlTextWriter.WriteStartElement("ChromHeader");
            XmlTextWriter.WriteElementString("ItemID", diChrm.ItemID.ToString(NumberFormatInfo.InvariantInfo));
            // Infusion data gets an empty FragmentorVoltage; other separation techniques write the
            // value with invariant formatting.
            if (separationType == SeparationTechnique.Infusion)
            {
                XmlTextWriter.WriteElementString("FragmentorVoltage", string.Empty);
            }
            else
            {
                XmlTextWriter.WriteElementString("FragmentorVoltage",
                                                 chrom.Description.MSDetails.FragmentorVoltage.ToString(
                                                     NumberFormatInfo.InvariantInfo));
            }
            XmlTextWriter.WriteElementString("CollisionEnergy",
                                             chrom.Description.MSDetails.CollisionEnergy.ToString(
                                                 NumberFormatInfo.InvariantInfo));

            // The ionization mode is reduced to a supported mode before its display string is
            // written.
            XmlTextWriter.WriteElementString("IonizationMode",
                          MsUtilities.GetSupportedIonizationMode(chrom.Description.MSDetails.IonizationMode).GetEnumString(true));

            if (null != extraElementsToWrite)
            {
                foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                {
                    XmlTextWriter.WriteElementString(pair.Key, pair.Value);
                }
            }
            // The extraction window elements go inside ChromHeader, after the extra elements,
            // because the header is closed only on the next line.
            WriteEICWindow(diChrm);
            m_xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Method to the Extracted ion chrom window xml element.
        /// </summary>
        /// <remarks>
        /// Not a terminal node in the xml. 
        /// The values which go into this report does not change no mater what method we chose.</remarks>
        /// <param name="diChrm">Data item of chromatogram</param>
        private void WriteEICWindow(IDataItem diChrm)
        {
            // Writes IncludeMassRangeEnd and then IncludeMassRangeStart as direct children of the
            // current element. Non-MS chromatograms write neither.
            IMSChromatogram chrm = diChrm.DataObj as IMSChromatogram;
            if (chrm == null)
            {
                return;
            }

            IAlgorithmInfo algorithmInfo = chrm.XYProcessingHistory.AlgorithmInfo;

            string includeMassRangeStart = string.Empty;
            string includeMassRangeEnd = string.Empty;
            double includeStart, includeEnd;
            // Only the first PSetExtractChrom in the processing history is used. Without one, both
            // elements are written empty.
            foreach (IParameterSet parameterSet in algorithmInfo.ParameterSets)
            {
                if (parameterSet is PSetExtractChrom)
                {
                    includeStart = includeEnd = 0.00;
                    // The overall range spans all include mass ranges. These numbers use the
                    // parameterless ToString and therefore the current culture.
                    includeEnd = (parameterSet as PSetExtractChrom).IncludeMassRanges.OverallRange.End;
                    includeStart = (parameterSet as PSetExtractChrom).IncludeMassRanges.OverallRange.Start;
                    includeMassRangeEnd = includeEnd.ToString();
                    includeMassRangeStart = includeStart.ToString();
                    break;
                }
            }

            XmlTextWriter.WriteElementString("IncludeMassRangeEnd", includeMassRangeEnd);
            XmlTextWriter.WriteElementString("IncludeMassRangeStart", includeMassRangeStart);
        }


        /// <summary>
        /// Method to write the signal to noise results xml element
        /// </summary>
        /// <param name="diChromatogram">Data item of chromatogram</param>
        /// <param name="chromReportId">Data item id</param>
        /// <param name="extraElementsToWrite">key value pair to write</param>
        private void WriteSignalToNoiseResults(IDataItem diChromatogram, int chromReportId, Dictionary<string, string> extraElementsToWrite)
        {
            // A chromatogram without a noise result writes nothing, so the report gets no
            // SignalToNoiseResults element for it.
            IChromatogram chromatogram = diChromatogram.DataObj as IChromatogram;
            if (chromatogram.NoiseResult == null)
            {
                return;
            }

            XmlTextWriter.WriteStartElement("SignalToNoiseResults");
            XmlTextWriter.WriteElementString("ItemID", chromReportId.ToString(NumberFormatInfo.InvariantInfo));
            // Noise and signal types are written as their enum display strings; multiplier and
            // value use invariant formatting.
            XmlTextWriter.WriteElementString("NoiseType", chromatogram.NoiseResult.NoiseType.GetEnumString(true));
            XmlTextWriter.WriteElementString("SignalDefinition", chromatogram.NoiseResult.SignalType.GetEnumString(true));
            XmlTextWriter.WriteElementString("NoiseMultiplier",
                                             chromatogram.NoiseResult.NoiseMultiplier.ToString(
                                                 NumberFormatInfo.InvariantInfo));  // dependent unless we override
            XmlTextWriter.WriteElementString("NoiseValue",
                                             chromatogram.NoiseResult.NoiseValue.ToString(
                                                 NumberFormatInfo.InvariantInfo));  // dependent unless we override

            if (null != extraElementsToWrite)
            {
                foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                {
                    XmlTextWriter.WriteElementString(pair.Key, pair.Value);
                }
            }


            // Add the noise regions
            foreach (IMinMaxRange noiseRegion in chromatogram.NoiseResult.NoiseRegions)
            {
                // One NoiseRegion per region, nested inside SignalToNoiseResults. Each has the
                // chromatogram's report ID and writes the region's Min as Start and Max as End.
                XmlTextWriter.WriteStartElement("NoiseRegion");

                XmlTextWriter.WriteElementString("ItemID", chromReportId.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("Start", noiseRegion.Min.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("End", noiseRegion.Max.ToString(NumberFormatInfo.InvariantInfo));

                if (null != extraElementsToWrite)
                {
                    foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                    {
                        XmlTextWriter.WriteElementString(pair.Key, pair.Value);
                    }
                }

                XmlTextWriter.WriteEndElement();

            }

            XmlTextWriter.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Method to get template Folder path from the preference settings
        /// </summary>
        /// <returns>Template folder path</returns>
        protected string GetTemplateFolder()
        {
            // Template folder from the report template selection, with a separator added when it
            // is missing, so template names can be combined with it.
            IPSetReportTemplateSelection p = m_appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection) as IPSetReportTemplateSelection;
            string templateFolderPath = p.ReportTemplateFolderPath;

            if (!templateFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                templateFolderPath = templateFolderPath + Path.DirectorySeparatorChar;
            }

            return templateFolderPath;
        }

        /// <summary>
        /// Method to write the sample information xml element
        /// </summary>
        /// <param name="diAnalyses">Data files</param>
        protected void WriteSampleInformation(IDataItem[] diAnalyses, int[] itemIDs)
        {
            // Nothing is written when sample information is switched off in the common settings.
            if (!m_commonReportSettings.ShowSampleInformation)
            {
                return;
            }

            // itemIDs must have at least as many entries as diAnalyses. Entry i becomes the ItemID
            // of table i, while the analysis item's own ID goes into AnalysisID.
            for (int i = 0; i < diAnalyses.Length; ++i)
            {
                IAnalysis analysisObject = diAnalyses[i].DataObj as IAnalysis;

                m_xmlTextWriter.WriteStartElement("SampleInformationTable");

                m_xmlTextWriter.WriteElementString("AnalysisFileName", analysisObject.Name);
                m_xmlTextWriter.WriteElementString("ItemID", itemIDs[i].ToString(NumberFormatInfo.InvariantInfo));
                m_xmlTextWriter.WriteElementString("AnalysisID", diAnalyses[i].ItemID.ToString(NumberFormatInfo.InvariantInfo));

                // Write sample information dynamically
                WriteSampleInfoDataSet(analysisObject, itemIDs[i]);

                // Get the Device type from the Sample information ScanFileInformation
                IBDAMSScanFileInformation scanFileInformation = analysisObject.DataAccess.FileInformation.MSScanFileInformation;
                // IRMStatus is read from the file only for the two device types listed. Any other
                // device, or missing scan file information, gets Not Applicable.
                if (scanFileInformation != null && ((scanFileInformation.DeviceType == DeviceType.Q1Scan)
                    || (scanFileInformation.DeviceType == DeviceType.QqQScanCID)))
                {
                    m_xmlTextWriter.WriteElementString("IRMStatus",
                        analysisObject.DataAccess.FileInformation.IRMStatus.GetEnumString(true));
                }
                else
                {
                    m_xmlTextWriter.WriteElementString("IRMStatus", "Not Applicable");
                }

                // The DA method name and path come from the current DA method and are the same for
                // every analysis.
                m_xmlTextWriter.WriteElementString("DAMethodName", AppState.CurrentDAMethod.MethodName);
                m_xmlTextWriter.WriteElementString("DAMethodPath", AppState.CurrentDAMethod.MethodDirectoryPath);

                m_xmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Method to write the sample information xml element
        /// </summary>
        /// <param name="diAnalyses">Data files</param>
        protected void WriteSampleInformation(IDataItem[] diAnalyses)
        {
            // Supplies 1-based serial numbers as item IDs, so three analyses get 1, 2 and 3.
            int[] itemIDs = new int[diAnalyses.Length];
            for (int i = 0; i < itemIDs.Length; ++i)
            {
                // by default we have the sequence ID as itemID, starting from 1.
                // There are multiple methods that call into here that use analysis, chromatogram, spectrum, compound and compound child data items, 
                // so making this a more generic common WriteSampleInformation function we can simply then use a 1-based index of the item
                itemIDs[i] = i + 1;
            }
            WriteSampleInformation(diAnalyses, itemIDs);
        }

        /// <summary>
        /// Writes each acquisition sample parameter as an element named after its cleaned internal
        /// name, inside the current SampleInformationTable. It then adds a CustomAttributes block
        /// for rows whose display name is not a standard one. Any failure writes the Unavailable
        /// placeholders from CreateDefaultSampleInfo instead of throwing, and elements written
        /// before the failure stay in the output.
        /// </summary>
        private void WriteSampleInfoDataSet(IAnalysis analysis, int itemID)
        {
            try
            {
                DataTable newTable = null;
                IDataAccess dataAccess = analysis.DataAccess;
                DataSet allAcqParams = dataAccess.GetSampleData(SampleCategory.AcquisitionParameters);
                try
                {
                    // Only the first table of the acquisition parameter data set is read. Clone
                    // copies its columns without rows, so custom rows can be collected into it.
                    DataTable selectedTable = allAcqParams.Tables[0];
                    newTable = selectedTable.Clone();

                    foreach (DataRow row in selectedTable.Rows)
                    {
                        string internalName = row["InternalName"].ToString();

                        //sometimes the internal code has invalid characters in it (used to name elements)
                        internalName = internalName.Replace("µl", "");
                        // Together with the line above, this strips unit text, spaces and the
                        // characters / # ( ) so the name can serve as an element name. Inj Vol
                        // (µl) becomes InjVol, and Equilib Time (min) becomes EquilibTime.
                        internalName = internalName.Replace("(min)", "");
                        internalName = internalName.Replace(" ", "");
                        internalName = internalName.Replace("/", "");
                        internalName = internalName.Replace("#", "");
                        internalName = internalName.Replace("(", "");
                        internalName = internalName.Replace(")", "");

                        // Bug 2097, if 2 or more consecutive sample info parameters end with a space,
                        // we get exceptions here. MS-DAMethodReport.xlt tries to sort out the results, so you'll see
                        // multiple queries trying to extract values from these sample info parameter lexical quoting those silly names.
                        bool isUserDefined = false;
                        // A name that parses as a number under the invariant culture, such as 123
                        // or 1.5, gets the prefix UserDefined, because XML element names cannot
                        // start with a digit. So 123 becomes UserDefined123.
                        try
                        {
                            Convert.ToDouble(internalName, CultureInfo.InvariantCulture);
                            isUserDefined = true;
                        }
                        catch (Exception )
                        {
                            isUserDefined = false;
                        }
                        if (isUserDefined == true)
                        {
                            internalName = "UserDefined" + internalName; // also passing as a element name below, if those elements start with number, the output won't be correct xml
                        }

                        // Colons are replaced with underscores, so Pump:Flow becomes Pump_Flow and
                        // no namespace prefix is implied.
                        if (internalName.Contains(":"))
                        {
                            internalName = internalName.Replace(":", "_");
                        }

                        // Some names map to fixed elements. OverrideDAMethod and DAMethod both
                        // write the current DA method path as DAMethod. Method and AcqMethod write
                        // AcqMethodName, which is the file name part, and AcqMethodPath.
                        // OperatorName becomes UserName and AcqTime becomes AcquiredTime. All
                        // other rows keep their cleaned name.
                        if (internalName == "OverrideDAMethod")
                        {
                            m_xmlTextWriter.WriteElementString("DAMethod", AppState.CurrentDAMethod.MethodDirectoryPath);
                        }
                        else if (internalName == "DAMethod")
                        {
                            m_xmlTextWriter.WriteElementString(internalName, AppState.CurrentDAMethod.MethodDirectoryPath);
                        }
                        else if (internalName == "Method")
                        {
                            m_xmlTextWriter.WriteElementString("AcqMethodName", Path.GetFileName(row["DisplayValue"].ToString()));
                            m_xmlTextWriter.WriteElementString("AcqMethodPath", row["DisplayValue"].ToString());
                        }
                        else if (internalName == "AcqMethod")
                        {
                            m_xmlTextWriter.WriteElementString("AcqMethodName", Path.GetFileName(row["DisplayValue"].ToString()));
                            m_xmlTextWriter.WriteElementString("AcqMethodPath", row["DisplayValue"].ToString());
                        }
                        else if (internalName == "OperatorName")
                        {
                            m_xmlTextWriter.WriteElementString("UserName", row["DisplayValue"].ToString());
                        }
                        else if (internalName == "AcqTime")
                        {
                            m_xmlTextWriter.WriteElementString("AcquiredTime", row["DisplayValue"].ToString());
                        }
                        else
                        {
                            m_xmlTextWriter.WriteElementString(internalName, row["DisplayValue"].ToString());
                        }

                        // Custom rows are chosen by display name, not by the cleaned internal
                        // name.
                        string displayName = row["DisplayName"].ToString();
                        if (IsCustomColumn(displayName))
                        {
                            newTable.ImportRow(row);
                        }
                    }
                }
                catch (Exception )
                {
                    // Any failure inside the row loop falls back to the placeholders, including a
                    // data set without a first table. newTable may still hold the rows gathered so
                    // far, and those are written below.
                    CreateDefaultSampleInfo();
                }


                // Custom rows become CustomAttributes with the given item ID and one Attribute
                // child per row, numbered from 1 in AttrID. Two custom rows give AttrID 1 and 2.
                if (null != newTable && newTable.Rows.Count > 0)
                {
                    // Add the custom columns as foreign key : key value pair    
                    ComplexType customTable = new ComplexType();
                    customTable.NodeName = "CustomAttributes";
                    customTable.Elements.Add("ItemID", itemID.ToString());
                    int crow = 0;
                    foreach (DataRow row in newTable.Rows)
                    {
                        crow++;
                        // crudely create the xml
                        ComplexType attr = new ComplexType();
                        attr.NodeName = "Attribute";
                        attr.Elements.Add("ItemID", itemID.ToString());
                        attr.Elements.Add("AttrID", crow.ToString());
                        attr.Elements.Add("Name", Convert.ToString(row["DisplayName"]));
                        attr.Elements.Add("Value", Convert.ToString(row["DisplayValue"]));
                        customTable.Children.Add(attr);
                    }
                    customTable.WriteToXml(m_xmlTextWriter);
                }
            }
            catch (Exception )
            {
                // Failures before the row loop, such as reading the sample data, also fall back to
                // the placeholders.
                CreateDefaultSampleInfo();
            }
        }

        /// <summary>
        /// Method to check if the column is custom column
        /// </summary>
        /// <param name="internalColName">Column name</param>
        /// <returns>returns true if the column is custom.</returns>
        private bool IsCustomColumn(string internalColName)
        {
            // Every display name counts as custom unless it matches one of the cases below. The
            // match is exact and case-sensitive, so Sample name with a lower-case n counts as
            // custom.
            bool isCustom = true;
            switch (internalColName)
            {
                // None of the following columns are custom
                case "Method":
                case "AcqTime":
                case "Balance Override":
                case "Barcode":
                case "Level Name":
                case "CombinedExportOutputFile":

                case "Override DA Method":
                case "Data File":
                case "Comment":
                case "Dilution":
                case "Equilib Time (min)":
                case "Inj Vol (µl)":
                case "InstrumentName":
                case "Method Type":
                case "Plate Code":
                case "Plate Position":
                case "Rack Code":
                case "Rack Position":
                case "Sample ID":
                case "SampleLockedRunMode":
                case "Sample Name":
                case "Sample Position":
                case "Sample Type":
                case "Wt/Vol":
                case "Method Execution Type":
                case "Run Completed":
                case "Operator Name":
                case "Instrument Name":
                case "Device Type":
                case "Acquisition Time":
                case "Locked Run":
                case "Combined Export Output File":
                    isCustom = false;
                    break;
            }
            return isCustom;
        }

        /// <summary>
        /// Query the appState to get the list of data items
        /// </summary>
        /// <param name="selectedAnalysis">Data Analysis</param>
        /// <param name="sourceGroup">Item Group</param>
        /// <param name="itemType">Item Type</param>
        /// <returns>List of data items</returns>
        protected IDataItem[] QueryDataItemsToReport(Agilent.MassSpectrometry.DataAnalysis.IDataItem[] selectedAnalysis, ItemGroup sourceGroup, ItemType itemType)
        {
            // Builds one query over all data items: matching source group and item type, only
            // active items, only the latest results when ContentToInclude asks for that, and, for
            // a single analysis, only that analysis's data source.
            DataItemQueryBuilder queryBuilder = new DataItemQueryBuilder();
            queryBuilder.AddCondition(DataItemXMLAttrs.SourceGroup, CompareOptions.StrEqual, sourceGroup);
            queryBuilder.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.StrEqual, itemType);
            if (m_generateReportSettings.ContentToInclude == ContentToInclude.LatestResultsOnly)
            {
                queryBuilder.AddCondition(DataItemXMLAttrs.IsLatest, CompareOptions.StrEqual, true);
            }

            // Query for results obtained from the latest methods
            // If we only are supposed to query for data items for a single data file,
            // add that condition as well here too.
            queryBuilder.AddCondition(DataItemXMLAttrs.IsActive, CompareOptions.StrEqual, true);
            // A single analysis is filtered inside the query; several are filtered afterwards by
            // FilterDataItemsForAnalyses. An empty selection gets neither filter and returns every
            // match.
            if (selectedAnalysis.Length == 1)
            {
                queryBuilder.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.StrEqual, selectedAnalysis[0].DataSourceID);
            }

            var itemsToReport = AppState.QueryForDataItems(queryBuilder);

            // Since the query returns the items irrespective of the analysis they are part of, we need to
            // filter to get only the items relevent to this analysis
            if (selectedAnalysis.Length > 1)
            {
                itemsToReport = FilterDataItemsForAnalyses(selectedAnalysis, itemsToReport);
            }

            return itemsToReport;
        }

        /// <summary>
        /// Query the appState to get the list of data items, but filter only for the selected analysis
        /// </summary>
        /// <param name="selectedAnalysis">Data Analysis</param>
        /// <param name="sourceGroup">Item Group</param>
        /// <param name="itemType">Item Type</param>
        /// <returns>List of data items</returns>
        protected IDataItem[] QueryDataItemsToReportFilterOnlyOnAnalysis(
            Agilent.MassSpectrometry.DataAnalysis.IDataItem[] selectedAnalysis,
            ItemGroup sourceGroup, ItemType itemType)
        {
            // Same as QueryDataItemsToReport but without the IsActive and IsLatest conditions, so
            // inactive and older results are returned too.
            DataItemQueryBuilder queryBuilder = new DataItemQueryBuilder();
            queryBuilder.AddCondition(DataItemXMLAttrs.SourceGroup, CompareOptions.StrEqual, sourceGroup);
            queryBuilder.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.StrEqual, itemType);

            // If we only are supposed to query for data items for a single data file,
            // add that condition as well here too.
            if (selectedAnalysis.Length == 1)
            {
                queryBuilder.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.StrEqual, selectedAnalysis[0].DataSourceID);
            }

            var itemsList = AppState.QueryForDataItems(queryBuilder);

            if (selectedAnalysis.Length > 1)
            {
                itemsList = FilterDataItemsForAnalyses(selectedAnalysis, itemsList);
            }

            return itemsList;
        }

        protected static IDataItem[] FilterDataItemsForAnalyses(IDataItem[] selectedAnalysis, IDataItem[] dataItemsToReport)
        {
            // Keeps the items whose DataSourceID equals that of any selected analysis, in the
            // query's order. An item is added once for each selected analysis with that
            // DataSourceID, so two selections sharing a data source add it twice.
            List<IDataItem> itemsToReportList = new List<IDataItem>();
            for (int ii = 0;ii < dataItemsToReport.Length; ++ii)
            {
                for (int iii = 0; iii < selectedAnalysis.Length; ++iii)
                {
                    if (dataItemsToReport[ii].DataSourceID == selectedAnalysis[iii].DataSourceID)
                    {
                        itemsToReportList.Add(dataItemsToReport[ii]);
                    }
                }
            }

            return itemsToReportList.ToArray();
        }

        /// <summary>
        /// Method to create the default sample information in case there is no sample information stored in the data file
        /// </summary>
        private void CreateDefaultSampleInfo()
        {
            // Placeholder elements are written as siblings inside the current element. They use
            // the names of the mapped sample parameters, such as UserName and AcqMethodPath, and
            // all hold Unavailable except Comment.
            m_xmlTextWriter.WriteElementString("DeviceType", "Unavailable");
            m_xmlTextWriter.WriteElementString("AcquiredTime", "Unavailable");
            m_xmlTextWriter.WriteElementString("InstrumentName", "Unavailable");
            m_xmlTextWriter.WriteElementString("UserName", "Unavailable");
            m_xmlTextWriter.WriteElementString("AcqMethodPath", "Unavailable");
            m_xmlTextWriter.WriteElementString("DAMethodPath", "Unavailable");
            m_xmlTextWriter.WriteElementString("SampleID", "Unavailable");
            m_xmlTextWriter.WriteElementString("SampleName", "Unavailable");
            m_xmlTextWriter.WriteElementString("RackCode", "Unavailable");
            m_xmlTextWriter.WriteElementString("RackPosition", "Unavailable");
            m_xmlTextWriter.WriteElementString("PlateCode", "Unavailable");
            m_xmlTextWriter.WriteElementString("PlatePosition", "Unavailable");
            m_xmlTextWriter.WriteElementString("SamplePosition", "Unavailable");
            m_xmlTextWriter.WriteElementString("AcqMethod", "Unavailable");
            m_xmlTextWriter.WriteElementString("DAMethod", "Unavailable");
            m_xmlTextWriter.WriteElementString("DataFile", "Unavailable");
            m_xmlTextWriter.WriteElementString("SampleType", "Unavailable");
            m_xmlTextWriter.WriteElementString("MethodType", "Unavailable");
            m_xmlTextWriter.WriteElementString("BalanceOverride", "Unavailable");
            m_xmlTextWriter.WriteElementString("InjPosition", "Unavailable");
            m_xmlTextWriter.WriteElementString("InjVol", "Unavailable");
            m_xmlTextWriter.WriteElementString("EquilibTime", "Unavailable");
            m_xmlTextWriter.WriteElementString("Dilution", "Unavailable");
            m_xmlTextWriter.WriteElementString("WtVol", "Unavailable");
            m_xmlTextWriter.WriteElementString("Comment", "Sample information is unavailable");
            m_xmlTextWriter.WriteElementString("Barcode", "Unavailable");
            m_xmlTextWriter.WriteElementString("LevelName", "Unavailable");
        }

        /// <summary>
        ///  Method to export plot data
        /// </summary>
        /// <remarks>Not a termined node in the xml. The values which go into this report does not change no mater what method we chose.</remarks>
        /// <param name="plotItem">plot item</param>
        /// <param name="imageType">Image type to export</param>
        /// <param name="plotReportItemID">Plot image ItemID</param>
        protected void ExportPlotGraphic(IDataItem plotItem, ExportedImageType imageType, int plotReportItemID)
        {
            // Convenience overload with no extra elements and the default plot width.
            ExportPlotGraphic(plotItem, imageType, plotReportItemID, null, 0);
        }

        /// <summary>
        ///  Method to export plot data
        /// </summary>
        /// <remarks>Not a termined node in the xml. The values which go into this report does not change no mater what method we chose.</remarks>
        /// <param name="plotItem">plot item</param>
        /// <param name="imageType">Image type to export</param>
        /// <param name="plotReportItemID">Plot image ItemID</param>
        /// <param name="extraElementsToWrite">key value pair to to write</param>
        protected void ExportPlotGraphic(IDataItem plotItem, ExportedImageType imageType, int plotReportItemID,
                                                      Dictionary<string, string> extraElementsToWrite, int plotWidth = 0)
        {
            // PlotImage holds the report ID, the data object's title, the image file name relative
            // to the report folder, and any extra elements.
            m_xmlTextWriter.WriteStartElement("PlotImage");
            m_xmlTextWriter.WriteElementString("ItemID", plotReportItemID.ToString(NumberFormatInfo.InvariantInfo));
            // The data object must implement IFXData, because its Title is read without a check.
            IFXData data = plotItem.DataObj as IFXData;
            m_xmlTextWriter.WriteElementString("Title", data.Title);

            string imageFilename;
            // A positive plotWidth widens the plot control before drawing; zero keeps the default
            // 800-pixel width set in InitializePlotControlStatic.
            if (plotWidth > 0)
            {
                imageFilename = CreatePlotImageFile(plotItem, imageType, false, null, 0, true, plotWidth: plotWidth);
            }
            else
            {
                imageFilename = CreatePlotImageFile(plotItem, imageType);
            }

            m_xmlTextWriter.WriteElementString("File", imageFilename);

            if (null != extraElementsToWrite)
            {
                foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                {
                    XmlTextWriter.WriteElementString(pair.Key, pair.Value);
                }
            }

            m_xmlTextWriter.WriteEndElement();
        }

        /// <summary>
        ///  Method to export plot data
        /// </summary>
        /// <remarks>Not a termined node in the xml. The values which go into this report does not change no mater what method we chose.</remarks>
        /// <param name="plotItem">plot item</param>
        /// <param name="imageType">Image type to export</param>
        /// <param name="extraElementsToWrite">key value pair to to write</param>
        protected void ExportSimilarityPlotGraphic(IDataItem plotItem, ExportedImageType imageType,
                                                   Dictionary<string, string> extraElementsToWrite)
        {
            IDataItem headerItem = null;
            // The plot is made first. An empty file name means the plugin gave no chromatograms,
            // and then no SimilarityCurve element is written. headerItem receives the first
            // overlaid chromatogram.
            string imageFilename = CreateSimilarityCurvePlotImageFile(plotItem, imageType, false, null, 0, true, out headerItem);
            if (imageFilename != string.Empty)
            {
                // SimilarityCurve carries the ItemID of that first chromatogram, its ChromHeader,
                // and a PlotImage entry with its title and the image file.
                XmlTextWriter.WriteStartElement("SimilarityCurve");
                XmlTextWriter.WriteElementString("ItemID", headerItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));

                // Add the chrom header
                if (headerItem != null)
                {
                    // Add the plot image in 
                    // with export grid lines
                    WriteChromHeader(headerItem, extraElementsToWrite);
                }
                else
                {
                    XmlTextWriter.WriteElementString("ChromHeader", string.Empty);
                }

                m_xmlTextWriter.WriteStartElement("PlotImage");
                m_xmlTextWriter.WriteElementString("ItemID", headerItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                if (headerItem != null)
                {
                    IFXData data = headerItem.DataObj as IFXData;
                    m_xmlTextWriter.WriteElementString("Title", data.Title);
                }
                else
                {
                    m_xmlTextWriter.WriteElementString("Title", string.Empty);
                }
                m_xmlTextWriter.WriteElementString("File", imageFilename);

                if (null != extraElementsToWrite)
                {
                    foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                    {
                        XmlTextWriter.WriteElementString(pair.Key, pair.Value);
                    }
                }

                m_xmlTextWriter.WriteEndElement();
                XmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Method to create the plot image qnd returns the image file name
        /// </summary>
        /// <param name="plotItem">Plot item to export</param>
        /// <param name="imageType">Type of image</param>
        /// <returns></returns>
        protected string CreatePlotImageFile(IDataItem plotItem, ExportedImageType imageType)
        {
            // Defaults: no prediction overlay, X range from GetXZoomRangeForPlot, no height ratio,
            // no Y range and the default width.
            return CreatePlotImageFile(plotItem, imageType, false, null, 0, true, null, 0);

        }

        protected void CreateLibrarySpectrumImageFile(IDataItem plotItem, ExportedImageType imageType,
             bool exportLibrarySpectrum, bool exportDiffSpectrum,
             out string libSpecFilePath, out string specDiffFilePath)
        {
            // Both outputs start empty. They stay empty when neither image is requested, when the
            // plot has fewer than three pane rows, or for a flag whose image is not requested.
            libSpecFilePath = string.Empty;
            specDiffFilePath = string.Empty;
            if (!exportDiffSpectrum && !exportLibrarySpectrum) return;

            // A separate 796 by 825 white plot control is built for each call. It is styled from
            // the user's line definitions and MS peak label settings, and disposed in the finally
            // block at the end.
            QualPlotControl plotControl = new QualPlotControl();
            plotControl.Size = new System.Drawing.Size(796, 825);
            plotControl.BackColor = System.Drawing.Color.White;
            IUIUpdateDisplay uiUpdateDisplay = plotControl;

            IQualPlotControlBase qualPlotControlBasePlotControl = plotControl;
            SpectrumUIUpdateDisplay spectrumUIUpdateDisplay = plotControl.Controls[0] as SpectrumUIUpdateDisplay;
            IPSetLineDefinitions pSetLineDefinitions = m_appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as
                IPSetLineDefinitions;
            spectrumUIUpdateDisplay.BorderWidth = 1;
            qualPlotControlBasePlotControl.LinePreference = pSetLineDefinitions.MsLinePreference;
            qualPlotControlBasePlotControl.SelectedPaneBorderColor = System.Drawing.Color.Black;
            qualPlotControlBasePlotControl.PeakStartEndTickMarkColor = pSetLineDefinitions.BaselineLineDefinition.Color; // just add this
            qualPlotControlBasePlotControl.ShowGridlines = pSetLineDefinitions.ShowPlotGrid;
            // The font size is the user's plot font size times 1.35; no extra multiplier is
            // applied in this method.
            float fontsize = (float)(pSetLineDefinitions.PlotFontSize * DefaultReportPlotFontScale);
            qualPlotControlBasePlotControl.Font = new System.Drawing.Font(qualPlotControlBasePlotControl.Font.FontFamily,
                                                                          fontsize, pSetLineDefinitions.PlotFontStyle);
            IPSetPeakLabel pSetPeakLabelMass = m_appState.GetParameterSet(
                QualAppSettingsMethod.ParamKeyMsPeakLabel) as IPSetPeakLabel;
            qualPlotControlBasePlotControl.VerticalPeakLabels = pSetPeakLabelMass.VerticalLabels;
            qualPlotControlBasePlotControl.ShowPeakLabelsForAllSeries = !pSetPeakLabelMass.LabelTopPlotOnly;
            // Allowing label collisions switches collision detection off; otherwise labels are
            // placed with collision detection.
            if (pSetPeakLabelMass.AllowLabelCollisions)
            {
                qualPlotControlBasePlotControl.PeakLabelMode = PeakLabelMode.NoCollisionDetection;
            }

            else
            {
                qualPlotControlBasePlotControl.PeakLabelMode = PeakLabelMode.CollisionDetection;
            }

            // The item is added first; the pane count and the panes used below are read from the
            // control afterwards.
            if (uiUpdateDisplay != null)
            {
                if (plotControl.InvokeRequired)
                {
                    addItemDelegate addItem = uiUpdateDisplay.AddItem;
                    addItem(plotItem, true);
                }

                else
                {
                    uiUpdateDisplay.Pause();
                    uiUpdateDisplay.AddItem(plotItem, true);
                    uiUpdateDisplay.Resume();
                }
            }

            try
            {
                if (spectrumUIUpdateDisplay.Panes.RowCount >= 3)// pane 2 has the library spec
                {
                    // we want to draw zero lines for molecular spectra.  
                    spectrumUIUpdateDisplay.Panes[1, 0].AxisY.DrawZeroLine = true;

                    // The library spectrum image comes from pane row 2, at that pane's size. BMP
                    // goes through WritePaneBitmap, EMF records the pane into a metafile created
                    // against the control's device context, and any other type throws.
                    if (exportLibrarySpectrum)
                    {
                        string specName = GetPlotImageFileName(imageType);
                        // exported to an emf
                        using (FileStream fstream = new System.IO.FileStream(specName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            switch (imageType)
                            {
                                case ExportedImageType.BMP:
                                    WritePaneBitmap(spectrumUIUpdateDisplay.Panes[2, 0], fstream);
                                    libSpecFilePath = specName;
                                    break;
                                case ExportedImageType.EMF:
                                    {
                                        // create the metafile, a fundamental step
                                        using (System.Drawing.Graphics g1 = plotControl.CreateGraphics())
                                        {
                                            // The device context serves only as the reference for
                                            // the new metafile. It is released right after the
                                            // metafile is created, even if creation throws.
                                            IntPtr hdc = g1.GetHdc();
                                            System.Drawing.Imaging.Metafile metafile;
                                            try
                                            {
                                                metafile = new System.Drawing.Imaging.Metafile(fstream, hdc,
                                                    new System.Drawing.Rectangle(0, 0, spectrumUIUpdateDisplay.Panes[2, 0].Width,
                                                        spectrumUIUpdateDisplay.Panes[2, 0].Height),
                                                        System.Drawing.Imaging.MetafileFrameUnit.Pixel);

                                            }
                                            finally
                                            {
                                                g1.ReleaseHdc(hdc);
                                                g1.Dispose();
                                            }

                                            // Drawing into a Graphics made from the metafile
                                            // records the pane's drawing into the file stream.
                                            System.Drawing.Graphics metaGraphics = System.Drawing.Graphics.FromImage(metafile);
                                            try
                                            {
                                                spectrumUIUpdateDisplay.Panes[2, 0].DrawTo(metaGraphics, 0, 0, spectrumUIUpdateDisplay.Panes[2, 0].Width,
                                                                                                               spectrumUIUpdateDisplay.Panes[2, 0].Height);
                                            }
                                            finally
                                            {
                                                if (null != metaGraphics)
                                                {
                                                    metaGraphics.Dispose();
                                                }
                                                metafile.Dispose();
                                            }
                                        }
                                        // The stream is flushed and closed before the path is
                                        // reported, so the file is complete when callers use it.
                                        fstream.Flush();
                                        fstream.Close();
                                        libSpecFilePath = specName;
                                    }
                                    break;
                                default:
                                    throw new ArgumentException(imageType.ToString());
                            }
                        }
                    }

                    // The difference spectrum follows the same steps using pane row 1, the pane
                    // whose Y axis got a zero line above.
                    if (exportDiffSpectrum)//pane 1 has the diff spec
                    {
                        string specDiffName = GetPlotImageFileName(imageType);
                        // exported to an emf
                        using (FileStream fstreamDiff = new System.IO.FileStream(specDiffName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            switch (imageType)
                            {
                                case ExportedImageType.BMP:
                                    WritePaneBitmap(spectrumUIUpdateDisplay.Panes[1, 0], fstreamDiff);
                                    specDiffFilePath = specDiffName;
                                    break;
                                case ExportedImageType.EMF:
                                    {
                                        // create the metafile, a fundamental step
                                        using (System.Drawing.Graphics g2 = plotControl.CreateGraphics())
                                        {
                                            IntPtr hdc = g2.GetHdc();
                                            System.Drawing.Imaging.Metafile metafileDiff;
                                            try
                                            {
                                                metafileDiff = new System.Drawing.Imaging.Metafile(fstreamDiff, hdc,
                                                 new System.Drawing.Rectangle(0, 0, spectrumUIUpdateDisplay.Panes[1, 0].Width,
                                                     spectrumUIUpdateDisplay.Panes[1, 0].Height),
                                                     System.Drawing.Imaging.MetafileFrameUnit.Pixel);
                                            }
                                            finally
                                            {
                                                g2.ReleaseHdc(hdc);
                                                g2.Dispose();
                                            }

                                            System.Drawing.Graphics metaGraphicsDiff = System.Drawing.Graphics.FromImage(metafileDiff);
                                            try
                                            {
                                                spectrumUIUpdateDisplay.Panes[1, 0].DrawTo(metaGraphicsDiff, 0, 0, spectrumUIUpdateDisplay.Panes[1, 0].Width,
                                                                                                           spectrumUIUpdateDisplay.Panes[1, 0].Height);
                                            }
                                            finally
                                            {
                                                if (null != metaGraphicsDiff)
                                                {
                                                    metaGraphicsDiff.Dispose();
                                                }
                                                metafileDiff.Dispose();
                                            }
                                        }
                                        fstreamDiff.Flush();
                                        fstreamDiff.Close();
                                        specDiffFilePath = specDiffName;
                                    }
                                    break;
                                default:
                                    throw new ArgumentException(imageType.ToString());
                            }
                        }
                    }
                }
            }
            catch
            {
                // The catch only rethrows; the finally disposes the plot control whether or not an
                // image failed.
                throw;
            }
            finally
            {
                plotControl.Dispose();
            }
        }

        protected void CreateLibrarySpectrumPerHit(IDataItem dataItem, ExportedImageType imageType,
            ISpectralLibrarySearchHit hitObject, bool showLibrarySpectrum, bool showDifferenceSpectrum,
            out string libSpecFilePath, out string specDiffFilePath)
        {
            // Returns at once with empty paths when neither image is wanted or there is no hit.
            // The hit supplies both spectra: the library spectrum and the target spectrum it was
            // matched against.
            libSpecFilePath = string.Empty;
            specDiffFilePath = string.Empty;
            // Only create the plots if one of them is to be displayed 
            if (!showDifferenceSpectrum && !showLibrarySpectrum) return;
            if (null == hitObject) return;

            IDataItem spectrumDataItem = null;
            ISpectrum spectrumForPlot = hitObject.LibrarySpectrum;
            ISpectrum queryData = hitObject.TargetSpectrum;

            // By processing the compound data item (MDC), get the correct child data item depending on the algorithm used.            
            if (dataItem.ItemType == ItemType.SpeciesCompound)
            {
                // For a compound, a child spectrum is chosen to pair with the hit. A spectrum item
                // is used as it is, and any other item type throws.
                ICompound cpdObj = dataItem.InnerDataObject as ICompound;
                List<IDataItem> diChildren = AppState.GetChildDataItems(dataItem.ItemID);
                if (cpdObj != null)
                {
                    // Each of the MDC algorithms do the molecule + MS/MS correlations in different ways, so on a library hit basis
                    // we need to find out which spectrum child deserves to potray a plot
                    if (cpdObj.CpdMiningAlgorithm == CpdMiningAlgorithm.AutoTarget
                        || cpdObj.CpdMiningAlgorithm == CpdMiningAlgorithm.iCeptR
                        || cpdObj.CpdMiningAlgorithm == CpdMiningAlgorithm.NISTTox)
                    {
                        // The source spectrum is the MSMS spectrum with the search results
                        foreach (IDataItem diChild in diChildren)
                        {
                            // For AutoTarget, iCeptR and NISTTox compounds, a child spectrum is
                            // accepted when it is a NIST toxicity spectrum or carries a spectral
                            // library search result. The loop keeps going, so the last accepted
                            // child wins.
                            if (diChild.ItemType == ItemType.Spectrum)
                            {
                                ISpectrum sChild = diChild.InnerDataObject as ISpectrum;
                                if (sChild != null)
                                {
                                    // NISTTox depicts by design on a MS1 spectrum, not the highest intensity spectrum as for other algorithms
                                    // (and NIST MSPepSearch only informs of spectra that had a hit)
                                    if (sChild.Description.SpecType == SpecType.NISTToxicity)
                                    {
                                        spectrumDataItem = diChild;
                                    }
                                    else
                                    {
                                        IFXData fxData = sChild as IFXData;
                                        if (fxData != null)
                                        {
                                            IResult resultSearch = fxData.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult));
                                            if (resultSearch != null)
                                            {
                                                spectrumDataItem = diChild;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (cpdObj.CpdMiningAlgorithm == CpdMiningAlgorithm.MolecularFeatureExtractor
                        || cpdObj.CpdMiningAlgorithm == CpdMiningAlgorithm.SmartFormula)
                    {
                        // For MolecularFeatureExtractor and SmartFormula compounds, the collision
                        // energy of the hit's library spectrum is the reference. It is read
                        // through an IMassSpectrum cast.
                        double spectrumCe = (spectrumForPlot as IMassSpectrum).Description.MSDetails.CollisionEnergy;
                        double ceDiff = double.MaxValue;

                        // Pick the MS/MS child with search result and closest collision energy as the search results spectrum
                        foreach (IDataItem diChild in diChildren)
                        {
                            if (diChild.ItemType == ItemType.Spectrum)
                            {
                                IMassSpectrum specChild = diChild.InnerDataObject as IMassSpectrum;
                                if (specChild != null && specChild.Description.MSDetails.MSStage == 2)
                                {
                                    IFXData fxData = specChild as IFXData;
                                    if (fxData != null)
                                    {
                                        IResult resultSearch = fxData.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult));
                                        if (resultSearch != null)
                                        {
                                            // Among MS/MS children with a library search result,
                                            // the one with the smallest collision energy
                                            // difference wins, and ties keep the earlier child.
                                            // With a library spectrum at 20 and children at 10, 25
                                            // and 40, the differences are 10, 5 and 20, so the
                                            // child at 25 is used.
                                            double ceTemp = Math.Abs(specChild.Description.MSDetails.CollisionEnergy - spectrumCe);
                                            if (null == spectrumDataItem)
                                            {
                                                ceDiff = ceTemp;
                                                spectrumDataItem = diChild;
                                            }
                                            else if (ceTemp < ceDiff)
                                            {
                                                ceDiff = ceTemp;
                                                spectrumDataItem = diChild;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (dataItem.ItemType == ItemType.Spectrum)
            {
                spectrumDataItem = dataItem;
            }
            else
            {
                throw new ArgumentException("Invalid data item type");
            }

            // The plot control is built and styled as in CreateLibrarySpectrumImageFile, but the
            // spectra come from ShowSpectralDifference instead of AddItem.
            QualPlotControl plotControl = new QualPlotControl();
            plotControl.Size = new System.Drawing.Size(796, 825);
            plotControl.BackColor = System.Drawing.Color.White;
            ISpectrumDifferenecePlot spectrumDiffPlot = plotControl;
            IQualPlotControlBase qualPlotControlBasePlotControl = plotControl;
            SpectrumUIUpdateDisplay spectrumUIUpdateDisplay = plotControl.Controls[0] as SpectrumUIUpdateDisplay;
            IPSetLineDefinitions pSetLineDefinitions = m_appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as
                IPSetLineDefinitions;
            spectrumUIUpdateDisplay.BorderWidth = 1;
            qualPlotControlBasePlotControl.LinePreference = pSetLineDefinitions.MsLinePreference;
            qualPlotControlBasePlotControl.SelectedPaneBorderColor = System.Drawing.Color.Black;
            qualPlotControlBasePlotControl.PeakStartEndTickMarkColor = pSetLineDefinitions.BaselineLineDefinition.Color; // just add this
            qualPlotControlBasePlotControl.ShowGridlines = pSetLineDefinitions.ShowPlotGrid;
            float fontsize = (float)(pSetLineDefinitions.PlotFontSize * DefaultReportPlotFontScale);
            qualPlotControlBasePlotControl.Font = new System.Drawing.Font(qualPlotControlBasePlotControl.Font.FontFamily,
                                                          fontsize, pSetLineDefinitions.PlotFontStyle);
            IPSetPeakLabel pSetPeakLabelMass = m_appState.GetParameterSet(
                QualAppSettingsMethod.ParamKeyMsPeakLabel) as IPSetPeakLabel;
            qualPlotControlBasePlotControl.VerticalPeakLabels = pSetPeakLabelMass.VerticalLabels;
            qualPlotControlBasePlotControl.ShowPeakLabelsForAllSeries = !pSetPeakLabelMass.LabelTopPlotOnly;
            if (pSetPeakLabelMass.AllowLabelCollisions)
            {
                qualPlotControlBasePlotControl.PeakLabelMode = PeakLabelMode.NoCollisionDetection;
            }
            else
            {
                qualPlotControlBasePlotControl.PeakLabelMode = PeakLabelMode.CollisionDetection;
            }

            // The difference plot is drawn only when both hit spectra exist. spectrumDataItem is
            // passed even when no compound child matched and it is still null.
            if (spectrumDiffPlot != null && spectrumForPlot != null && queryData != null)
            {
                spectrumDiffPlot.ShowSpectralDifference(spectrumDataItem, spectrumForPlot, queryData);
            }

            try
            {
                // Pane rows are used as in CreateLibrarySpectrumImageFile: row 2 for the library
                // spectrum and row 1 for the difference.
                if (spectrumUIUpdateDisplay.Panes.RowCount >= 3)// pane 2 has the library spec
                {
                    // we want to draw zero lines for molecular spectra.  
                    spectrumUIUpdateDisplay.Panes[1, 0].AxisY.DrawZeroLine = true;

                    if (showLibrarySpectrum)
                    {
                        string specName = GetPlotImageFileName(imageType);
                        // exported to an emf
                        using (FileStream fstream = new System.IO.FileStream(specName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            switch (imageType)
                            {
                                case ExportedImageType.BMP:
                                    WritePaneBitmap(spectrumUIUpdateDisplay.Panes[2, 0], fstream);
                                    libSpecFilePath = specName;
                                    break;
                                case ExportedImageType.EMF:
                                    {
                                        // create the metafile, a fundamental step
                                        using (System.Drawing.Graphics g1 = plotControl.CreateGraphics())
                                        {
                                            IntPtr hdc = g1.GetHdc();
                                            System.Drawing.Imaging.Metafile metafile;
                                            try
                                            {
                                                metafile = new System.Drawing.Imaging.Metafile(fstream, hdc,
                                                    new System.Drawing.Rectangle(0, 0, spectrumUIUpdateDisplay.Panes[2, 0].Width,
                                                        spectrumUIUpdateDisplay.Panes[2, 0].Height),
                                                        System.Drawing.Imaging.MetafileFrameUnit.Pixel);

                                            }
                                            finally
                                            {
                                                g1.ReleaseHdc(hdc);
                                                g1.Dispose();
                                            }

                                            // Here using blocks dispose the metafile and its
                                            // Graphics once the pane has been drawn.
                                            using (metafile)
                                            using (System.Drawing.Graphics metaGraphics = System.Drawing.Graphics.FromImage(metafile))
                                            {
                                                spectrumUIUpdateDisplay.Panes[2, 0].DrawTo(metaGraphics, 0, 0, spectrumUIUpdateDisplay.Panes[2, 0].Width,
                                                                                               spectrumUIUpdateDisplay.Panes[2, 0].Height);
                                            }
                                        }
                                        fstream.Flush();
                                        fstream.Close();
                                        libSpecFilePath = specName;
                                    }
                                    break;
                                default:
                                    throw new ArgumentException(imageType.ToString());
                            }
                        }
                    }

                    if (showDifferenceSpectrum)//pane 1 has the diff spec
                    {
                        string specDiffName = GetPlotImageFileName(imageType);
                        // exported to an emf
                        using (FileStream fstreamDiff = new System.IO.FileStream(specDiffName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            switch (imageType)
                            {
                                case ExportedImageType.BMP:
                                    WritePaneBitmap(spectrumUIUpdateDisplay.Panes[1, 0], fstreamDiff);
                                    specDiffFilePath = specDiffName;
                                    break;
                                case ExportedImageType.EMF:
                                    {
                                        // create the metafile, a fundamental step
                                        using (System.Drawing.Graphics g2 = plotControl.CreateGraphics())
                                        {
                                            IntPtr hdc = g2.GetHdc();
                                            System.Drawing.Imaging.Metafile metafileDiff;
                                            try
                                            {
                                                metafileDiff = new System.Drawing.Imaging.Metafile(fstreamDiff, hdc,
                                                 new System.Drawing.Rectangle(0, 0, spectrumUIUpdateDisplay.Panes[1, 0].Width,
                                                     spectrumUIUpdateDisplay.Panes[1, 0].Height),
                                                     System.Drawing.Imaging.MetafileFrameUnit.Pixel);
                                            }
                                            finally
                                            {
                                                g2.ReleaseHdc(hdc);
                                                g2.Dispose();
                                            }

                                            using (metafileDiff)
                                            using (System.Drawing.Graphics metaGraphicsDiff = System.Drawing.Graphics.FromImage(metafileDiff))
                                            {
                                                spectrumUIUpdateDisplay.Panes[1, 0].DrawTo(metaGraphicsDiff, 0, 0, spectrumUIUpdateDisplay.Panes[1, 0].Width,
                                                                                           spectrumUIUpdateDisplay.Panes[1, 0].Height);
                                            }
                                        }
                                        fstreamDiff.Flush();
                                        fstreamDiff.Close();
                                        specDiffFilePath = specDiffName;
                                    }
                                    break;
                                default:
                                    throw new ArgumentException(imageType.ToString());
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The plot control is disposed whether or not an image was written.
                plotControl.Dispose();
            }
        }

        /// <summary>
        /// Method to create the plot image qnd returns the image file name
        /// </summary>
        /// <param name="plotItem">Plot item to export</param>
        /// <param name="imageType">Type of image</param>
        /// <returns></returns>
        protected string CreatePlotImageFile(IDataItem plotItem, ExportedImageType imageType, bool overlayPredictionPattern,
                                             IRange XZoomRange, double heightByWidthRatio, bool allowZoom, IRange YZoomRange = null,
                                             int plotWidth = 0)
        {
            // A leftover report override from an earlier call is removed, so the entry added below
            // is the only one under that key.
            if (plotItem.DisplayPreferencesOverrides.ContainsKey(ReportOverride))
            {
                plotItem.DisplayPreferencesOverrides.Remove(ReportOverride);
            }
            // The report preferences start as a copy built from the item's own display preferences
            // and are changed only for the report.
            PlotPreferences prefs = new PlotPreferences(plotItem.DisplayPreferences);
            if (null == XZoomRange)
            {
                // Without an explicit range, the user's report plot limits for this kind of plot
                // are used. When those are off the range is null, and AddPlotToPlotControl
                // autoscales X.
                prefs.XZoomRange = GetXZoomRangeForPlot(plotItem);
            }
            else
            {
                prefs.XZoomRange = XZoomRange;
            }

            if (null != YZoomRange) prefs.YZoomRange = YZoomRange;

            if (overlayPredictionPattern)
            {
                // The prediction overlay adds isotope annotations to the report preferences only;
                // the item's own preferences are untouched.
                OverlayPredictionPattern(plotItem, prefs);
            }

            if (!prefs.Exhibit)
            {
                prefs.Exhibit = true;
            }

            // The override is added before the plot control is built, and the finally block below
            // removes it again whatever happens.
            plotItem.DisplayPreferencesOverrides.Add(ReportOverride, prefs);

            // specType stays 0 for chromatograms and for spectrum types not listed below.
            // InitializePlotControlStatic then sets no peak label orientation for such spectra.
            int specType = 0;

            //Add vertical symbols for precursors, prediction or molecular.
            if (plotItem.ItemType == ItemType.Spectrum)
            {
                ISpectrum spec = plotItem.InnerDataObject as Agilent.MassSpectrometry.DataAnalysis.ISpectrum;

                // Mapping: MS1 mass spectra become MassSpectrum and higher stages TandemMS;
                // deconvoluted and NIST toxicity spectra become EsiDeconvolutedMassSpectrum;
                // molecular, species and deconvoluted molecular spectra become MassSpectrum.
                switch (spec.Description.SpecType)
                {
                    case SpecType.MassSpectrum:
                        IMassSpectrum msSpec = spec as IMassSpectrum;
                        if (msSpec.Description.MSDetails.MSStage == 1)
                            specType = (int)MSSpecType.MassSpectrum;// ms, not ms/ms
                        else
                            specType = (int)MSSpecType.TandemMS;//ms/ms


                        break;
                    case SpecType.DeconvolutedSpectrum:
                    case SpecType.NISTToxicity:
                        specType = (int)MSSpecType.EsiDeconvolutedMassSpectrum; // deconvoluted spectrum
                        break;
                    case SpecType.MolecularSpectrum:
                    case SpecType.SpeciesSpectrum:
                    case SpecType.DeconvolutedMolecularSpectrum:
                        specType = (int)MSSpecType.MassSpectrum;// since this is ms
                        break;
                }
            }


            try
            {
                // heightByWidthRatio also serves as the font flag: any positive ratio enlarges the
                // font as well in InitializePlotControlStatic.
                UIUpdateDisplayPlotControlBase plotControl = this.InitializePlotControl(m_appState, plotItem.ItemGroup, plotItem.ItemType, specType, heightByWidthRatio, overlayPredictionPattern);

                // A positive width keeps the control's height, 300 pixels by default, unless a
                // ratio later sets the height from the new width.
                if (plotWidth > 0)
                {
                    var size = plotControl.Size;
                    plotControl.Size = new System.Drawing.Size(plotWidth, size.Height);
                }

                AddPlotToPlotControl(plotControl, plotItem, prefs);

                // The file name is chosen after the plot is added. WritePlotImageToFile then
                // resizes the control by the ratio, if any, and draws pane [0,0].
                string imageFilename = GetPlotImageFileName(imageType);

                // If the height over width ratio is more than zero, then change the size of the plot control accordingly
                WritePlotImageToFile(m_appState, imageType, plotControl, heightByWidthRatio, imageFilename);

                // The item is taken out of the control before disposal. Only the bare file name is
                // returned, because the XML refers to images relative to the report folder.
                DeletePlotItemFromPlotControl(plotItem, plotControl);
                plotControl.Dispose();

                return Path.GetFileName(imageFilename);
            }
            finally
            {
                plotItem.DisplayPreferencesOverrides.Remove(ReportOverride);
            }


        }

        protected string CreateOverlaidDeconvPlotImageFile(IDataItem[] plotItems, 
            ExportedImageType imageType, IRange XZoomRange, IRange YZoomRange,
            int plotWidth)
        {
            // All items share one deconvoluted-spectrum control whose group and type come from the
            // first item. It shows a single pane with no legend and an empty custom title.
            UIUpdateDisplayPlotControlBase plotControl = InitializePlotControl(m_appState, plotItems[0].ItemGroup, plotItems[0].ItemType, (int)MSSpecType.EsiDeconvolutedMassSpectrum, 
                0, false);

            plotControl.PaneMode = PaneMode.SinglePane;
            plotControl.ShowLegend = false;
            plotControl.ShowCustomTitle = true;
            plotControl.CustomTitle = string.Empty;
            plotControl.ShowPeakLabelsForAllSeries = true;

            if (plotWidth > 0)
            {
                var size = plotControl.Size;
                plotControl.Size = new System.Drawing.Size(plotWidth, size.Height);
            }

            IPSetLineDefinitions pSetLineDefinitions = m_appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as
                IPSetLineDefinitions;

            // Line definitions cycle. With four definitions and six items without fixed styles,
            // the items get definitions 0, 1, 2, 3, 0 and 1. Items whose description is in
            // m_lineDefDict take that style and do not advance the counter.
            int lineDefIdx = 0;
            foreach (IDataItem dataItem in plotItems)
            {
                if (dataItem.DisplayPreferencesOverrides.ContainsKey(ReportOverride))
                {
                    dataItem.DisplayPreferencesOverrides.Remove(ReportOverride);
                }
                PlotPreferences prefs = new PlotPreferences(dataItem.DisplayPreferences);
                // An explicit range applies to every item; without one, each item gets its own
                // limits from GetXZoomRangeForPlot.
                prefs.XZoomRange = XZoomRange  ?? GetXZoomRangeForPlot(dataItem);

                if (null != YZoomRange) prefs.YZoomRange = YZoomRange;
                if (!prefs.Exhibit)
                {
                    prefs.Exhibit = true;
                }

                //Loop line def because we don't want to go past max.
                if (lineDefIdx >= pSetLineDefinitions.ListCount)
                {
                    lineDefIdx = 0;
                }
                ILineDefinition ld = null;
                if (m_lineDefDict == null || !m_lineDefDict.TryGetValue(dataItem.DisplayPreferences.Description, out ld))
                {
                    prefs.LineDefinition = pSetLineDefinitions.GetLineDefinition(lineDefIdx++);
                }
                else
                {
                    prefs.LineDefinition = ld;
                }

                dataItem.DisplayPreferencesOverrides.Add(ReportOverride, prefs);
                AddPlotToPlotControl(plotControl, dataItem, prefs);
            }

            try
            {
                string imageFilename = GetPlotImageFileName(imageType);

                WritePlotImageToFile(m_appState, imageType, plotControl, 0, imageFilename);

                return Path.GetFileName(imageFilename);
            }
            finally
            {
                // The overrides of every item are removed and the control disposed even when
                // writing the image fails.
                foreach (IDataItem dataItem in plotItems)
                {
                    dataItem.DisplayPreferencesOverrides.Remove(ReportOverride);
                }
                plotControl.Dispose();
            }
        }

        protected string CreateSimilarityCurvePlotImageFile(IDataItem plotItem, ExportedImageType imageType,
                                                            bool overlayPredictionPattern, IRange XZoomRange,
            double heightByWidthRatio, bool allowZoom, out IDataItem parentDataItemForHeaderDetails)
        {
            // As in CreatePlotImageFile, the report override is replaced before use and removed in
            // the finally block.
            if (plotItem.DisplayPreferencesOverrides.ContainsKey(ReportOverride))
            {
                plotItem.DisplayPreferencesOverrides.Remove(ReportOverride);
            }

            PlotPreferences prefs = new PlotPreferences(plotItem.DisplayPreferences);

            if (overlayPredictionPattern)
            {
                OverlayPredictionPattern(plotItem, prefs);
            }

            if (!prefs.Exhibit)
            {
                prefs.Exhibit = true;
            }

            plotItem.DisplayPreferencesOverrides.Add(ReportOverride, prefs);
            try
            {
                // The plot control type is found by name at run time. If it is not loaded yet, its
                // assembly is loaded from the Bin folder under the AutomationHome value in the
                // local machine registry, and the lookup is repeated.
                string assemblyQualifiedName =
                    "Agilent.MassSpectrometry.DataAnalysis.Qualitative.QualCpdChromPlotControl";
                Type t = null;
                parentDataItemForHeaderDetails = null;
                try
                {
                    t = CoreUtilities.GetTypeInfo(assemblyQualifiedName);
                }
                catch (Exception)
                {
                }

                try
                {
                    if (t == null)
                    {
                        // CreateSubKey opens the key and creates it when it is missing. A missing
                        // AutomationHome value gives null, so the file name then starts directly
                        // with Bin.
                        RegistryKey rkHome = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Agilent\MassHunter\Workstation\Qual\");
                        string sHome = (string)rkHome.GetValue("AutomationHome");
                        rkHome.Close();
                        String fileName = sHome + @"Bin\QualCommonUI.dll";
                        Assembly.LoadFile(fileName);
                        t = CoreUtilities.GetTypeInfo(assemblyQualifiedName);
                    }
                    // The plugin gets a new HelpProvider and the application state, then returns
                    // the data items to overlay. The first of them becomes the header item for the
                    // caller.
                    IUIPluginControl control = (IUIPluginControl)Activator.CreateInstance(t, new object[] { new System.Windows.Forms.HelpProvider() });
                    control.ApplicationManager = m_appState;
                    List<IDataItem> itemList = control.CreatePlotImage(plotItem);
                    if (itemList.Count > 0)
                    {
                        parentDataItemForHeaderDetails = itemList[0];
                        IRange range = null;
                        ICompound cpd = plotItem.InnerDataObject as ICompound;
                        if (null != cpd)
                        {
                            // For a compound, the X range runs from its start time to its end
                            // time; otherwise the overlay keeps the items' own ranges. The items
                            // are drawn as a similarity overlay without normalization to max.
                            range = new MinMaxRange(cpd.StartTime, cpd.EndTime);
                        }
                        return CreateOverlaidChromImageFile(itemList.ToArray(), imageType, heightByWidthRatio, true, range, false);
                    }
                    // No items means no image, which is signalled by an empty string.
                    return string.Empty;
                }
                catch
                {
                    // Any failure in this block, including errors while drawing the overlay, is
                    // replaced by a MissingAttributeException naming this method and the type.
                    throw new MissingAttributeException("CreateSimilarityCurvePlotImageFile", assemblyQualifiedName);
                }
            }
            finally
            {
                plotItem.DisplayPreferencesOverrides.Remove(ReportOverride);
            }
        }

        /// <summary>
        /// Method to create the overlaid plot image qnd returns the image file name
        /// </summary>
        /// <param name="plotItems">Plot items to export</param>
        /// <param name="imageType">Type of image</param>
        /// <returns></returns>
        protected string CreateOverlaidPlotImageFile(IDataItem[] plotItems, ExportedImageType imageType, bool overlayPredictionPattern,
                                                      IRange XZoomRange, double heightByWidthRatio)
        {
            // don't do conversion stuff because its in the chrom pane
            int specType = 0;
            // The first item decides the plot control. Spectral search results get contiguous
            // panes and a zero line on pane [0,0]; everything else gets a single pane.
            UIUpdateDisplayPlotControlBase plotControl = InitializePlotControl(m_appState, plotItems[0].ItemGroup, plotItems[0].ItemType, specType,
                                                                               heightByWidthRatio, overlayPredictionPattern);
            if (plotItems[0].ItemGroup == ItemGroup.SpecSearchResults)
            {
                plotControl.PaneMode = PaneMode.ContiguousPanes;
            }
            else
            {
                plotControl.PaneMode = PaneMode.SinglePane;
            }
            foreach (IDataItem plotItem in plotItems)
            {
                if (plotItem.DisplayPreferencesOverrides.ContainsKey(ReportOverride))
                {
                    plotItem.DisplayPreferencesOverrides.Remove(ReportOverride);
                }
                PlotPreferences prefs = new PlotPreferences(plotItem.DisplayPreferences);
                // Without an explicit range, each item gets its own report limits, or null to
                // autoscale.
                if (null == XZoomRange)
                {
                    prefs.XZoomRange = GetXZoomRangeForPlot(plotItem);
                }
                else
                {
                    prefs.XZoomRange = XZoomRange;
                }

                if (overlayPredictionPattern)
                {
                    OverlayPredictionPattern(plotItem, prefs);
                }

                if (!prefs.Exhibit)
                {
                    prefs.Exhibit = true;
                }

                plotItem.DisplayPreferencesOverrides.Add(ReportOverride, prefs);
                AddPlotToPlotControl(plotControl, plotItem, prefs);
                if (plotItems[0].ItemGroup == ItemGroup.SpecSearchResults)
                {
                    // we want to draw zero lines for molecular spectra.  
                    plotControl.Panes[0, 0].AxisY.DrawZeroLine = true;
                }
            }

            try
            {
                // Image writing, override removal and disposal follow the same pattern as the
                // other overlay methods.
                string imageFilename = GetPlotImageFileName(imageType);

                WritePlotImageToFile(m_appState, imageType, plotControl, heightByWidthRatio, imageFilename);

                return Path.GetFileName(imageFilename);
            }
            finally
            {
                foreach (IDataItem plotItem in plotItems)
                {
                    plotItem.DisplayPreferencesOverrides.Remove(ReportOverride);
                }
                plotControl.Dispose();
            }
        }

        /// <summary>
        /// Method to get X zoom range for the overlaid chromatogram plot
        /// </summary>
        /// <param name="dataItems">Chromatogram data items</param>
        /// <returns>Zoom range</returns>
        private IRange GetOverlaidChromPlotZoomRange(IDataItem[] dataItems)
        {
            // Spans from the earliest peak start to the latest peak end over all chromatographic
            // peaks of all items, or returns null when no item has peaks. Peaks from 1.2 to 1.5
            // and from 3.0 to 3.4 give the range 1.2 to 3.4. Each item's inner data object is read
            // as an IChromatogram without a check.
            bool foundPeak = false;
            double minTime = double.MaxValue;
            double maxTime = double.MinValue;
            foreach (IDataItem di in dataItems)
            {
                IChromatogram chrom = di.InnerDataObject as IChromatogram;
                if (chrom.PeakList != null && chrom.PeakList.Count > 0)
                {
                    foundPeak = true;
                    // This algorithm is to allow at least one peak each for the top and bottom plot.
                    // Also, pad extra space because including chrom peaks (say very small ones) affects the max value of the y axis.
                    IPeakList peakList = chrom.PeakList;
                    foreach (IPeak peak in peakList.Peaks)
                    {
                        IChromPeak cp = peak as IChromPeak;
                        if (cp != null)
                        {
                            if (minTime > cp.StartX)
                            {
                                minTime = cp.StartX;
                            }

                            if (maxTime < cp.EndX)
                            {
                                maxTime = cp.EndX;
                            }
                        }
                    }
                }
            }
            if (foundPeak)
            {
                return new MinMaxRange(minTime, maxTime);
            }
            else
            {
                return null;
            }
        }

        protected string CreateOverlaidChromImageFile(IDataItem[] plotItems, ExportedImageType imageType,
            double heightByWidthRatio, bool isSimilarityCurve, IRange zoomRange, bool isNormalized)
        {
            // don't do conversion stuff because its in the chrom pane
            int specType = 0;
            // A single-pane chromatogram overlay with a legend and lines with dots. The title says
            // coelution for similarity curves and otherwise normalized or unnormalized.
            UIUpdateDisplayPlotControlBase plotControl = InitializePlotControl(m_appState,
                plotItems[0].ItemGroup, plotItems[0].ItemType, specType, heightByWidthRatio, false);
            plotControl.PaneMode = PaneMode.SinglePane;
            plotControl.LinePreference = LinePreference.ShowLinesAndDots; // added to make legend show properly
            plotControl.ShowLegend = true;
            plotControl.ShowCustomTitle = true;
            if (isSimilarityCurve)
            {
                plotControl.CustomTitle = Agilent.MassSpectrometry.Properties.Resources.CoelutionPlotTitle;
            }
            else if (isNormalized)
            {
                plotControl.CustomTitle = Agilent.MassSpectrometry.Properties.Resources.NormalizedOverlaidChromTitle;
            }
            else
            {
                plotControl.CustomTitle = Agilent.MassSpectrometry.Properties.Resources.UnnormalizedOverlaidChromTitle;
            }

            IPSetLineDefinitions pSetLineDefinitions = m_appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as
                IPSetLineDefinitions;

            int lineDefIdx = 0;
            foreach (IDataItem plotItem in plotItems)
            {
                if (plotItem.DisplayPreferencesOverrides.ContainsKey(ReportOverride))
                {
                    plotItem.DisplayPreferencesOverrides.Remove(ReportOverride);
                }
                PlotPreferences prefs = new PlotPreferences(plotItem.DisplayPreferences);
                // zoomRange applies to every item. Without it the items keep the range in their
                // own display preferences, not the report limits.
                if (null != zoomRange)  // there will be zoom range if components
                {
                    prefs.XZoomRange = zoomRange;
                }

                if (!prefs.Exhibit)
                {
                    prefs.Exhibit = true;
                }

                //Loop line def because we don't want to go past max.
                if (lineDefIdx >= pSetLineDefinitions.ListCount)
                {
                    lineDefIdx = 0;
                }
                ILineDefinition ld = null;
                // A fixed style from m_lineDefDict is used when present; otherwise the cycled
                // definition is used and the counter advances.
                if (m_lineDefDict == null || !m_lineDefDict.TryGetValue(plotItem.DisplayPreferences.Description, out ld))
                {
                    prefs.LineDefinition = pSetLineDefinitions.GetLineDefinition(lineDefIdx++);
                }
                else
                {
                    prefs.LineDefinition = ld;
                }

                // Normalized overlays use max normalization and all others summation
                // normalization.
                if (isNormalized)
                {
                    prefs.ChangeNormalization(NormalizationModes.Max);
                }
                else
                {
                    prefs.ChangeNormalization(NormalizationModes.Summation);
                }

                plotItem.DisplayPreferencesOverrides.Add(ReportOverride, prefs);
                AddPlotToPlotControl(plotControl, plotItem, prefs);
            }

            try
            {
                string imageFilename = GetPlotImageFileName(imageType);

                WritePlotImageToFile(m_appState, imageType, plotControl, heightByWidthRatio, imageFilename);

                return Path.GetFileName(imageFilename);
            }
            finally
            {
                foreach (IDataItem plotItem in plotItems)
                {
                    plotItem.DisplayPreferencesOverrides.Remove(ReportOverride);
                }
                plotControl.Dispose();
            }
        }

        /// <summary>
        /// Method to get X zoom range for plot
        /// </summary>
        /// <param name="plotItem">Data item type</param>
        /// <returns>Zoom range</returns>
        protected IRange GetXZoomRangeForPlot(IDataItem plotItem)
        {
            // Returns the user's report plot limits for the item's kind when the matching option
            // is on, otherwise null, which makes AddPlotToPlotControl autoscale X. Raw-data
            // chromatograms use the user limits and compound chromatograms the compound limits;
            // other chromatogram groups always get null. Item types other than chromatograms and
            // spectra throw.
            if (plotItem.ItemType == ItemType.ExtractedChromatogram)
            {
                if (plotItem.ItemGroup == ItemGroup.RawData)
                {
                    if (m_commonReportSettings.UseUserChromPlotLimits)
                    {
                        return m_commonReportSettings.UserChromPlotLimits;
                    }
                }
                else if (plotItem.ItemGroup == ItemGroup.Compound)
                {
                    if (m_commonReportSettings.UseCpdChromPlotLimits)
                    {
                        return m_commonReportSettings.CpdChromPlotLimits;
                    }
                }
            }
            else if (plotItem.ItemType == ItemType.Spectrum)
            {
                ISpectrum spec = plotItem.InnerDataObject as ISpectrum;
                switch (spec.Description.SpecType)
                {
                    // Deconvoluted and UV spectra have their own limits. Every other spectrum type
                    // is read as a mass spectrum and gets MS limits at stage 1 and MS/MS limits at
                    // any higher stage.
                    case SpecType.DeconvolutedSpectrum:
                        if (m_commonReportSettings.UseDeconvolutedSpectrumPlotLimits)
                        {
                            return m_commonReportSettings.DeconvolutedSpectrumPlotLimits;
                        }
                        break;
                    case SpecType.UvSpectrum:
                        if (m_commonReportSettings.UseUvSpectrumPlotLimits)
                        {
                            return m_commonReportSettings.UvSpectrumPlotLimits;
                        }
                        break;
                    default:
                        IMassSpectrum massSpec = spec as IMassSpectrum;
                        if (massSpec.Description.MSDetails.MSStage == 1)
                        {
                            if (m_commonReportSettings.UseMsSpectrumPlotLimits)
                            {
                                return m_commonReportSettings.MsSpectrumPlotLimits;
                            }
                        }
                        else
                        {
                            if (m_commonReportSettings.UseMsMsSpectrumPlotLimits)
                            {
                                return m_commonReportSettings.MsMsSpectrumPlotLimits;
                            }
                        }
                        break;
                }
            }
            else
            {
                throw new ArgumentException(plotItem.ItemType.ToString());
            }

            return null;
        }

        /// <summary>
        /// Overlay prediction pattern
        /// </summary>
        /// <param name="plotItem">Plot item</param>
        /// <param name="preferences">plot preferences to set</param>
        private void OverlayPredictionPattern(IDataItem plotItem, Agilent.MassSpectrometry.DataAnalysis.IPlotPreferences preferences)
        {
            // If the item has formula calculator results, the top five isotope abundance
            // annotations are added to these preferences under the isotope abundance symbol key,
            // in the best isotope pattern line colour. Otherwise the preferences stay unchanged.
            IFXData fxData = plotItem.DataObj as IFXData;
            IPlotItemAnnotation results = fxData.ResultList.ResultOfType(typeof(IFormulaCalculatorResults)) as IPlotItemAnnotation;

            if (null != results)
            {
                PSetLineDefinitions pSetMetLineDefinitions = m_appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as PSetLineDefinitions;
                results.SetPlotAnnotations(preferences, PlotPreferences.KeyPlotSymbol_IsotopeAbundance,
                    ItemsToAnnotate.TopFive, pSetMetLineDefinitions.BestIsotopePatternLineDefinition.Color);
            }
        }
        /// <summary>
        /// Add to the list of peak in the xml format.
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <param name="plotItem">plotitem of choice</param>
        /// <param name="plotReportID">Plot item ID</param>
        /// <param name="writeDBSearchAttributesPerPeak">Flag to indicate if to compound database matches</param>
        /// <param name="extraElementsToWrite">Key value pair to write extra elements</param>
        protected void WritePlotPeakTable(IDataItem plotItem, int plotReportID, bool writeDBSearchAttributesPerPeak,
                                                        Dictionary<string, string> extraElementsToWrite)
        {
            // Only chromatograms and spectra are accepted; anything else throws before any element
            // is written.
            if (plotItem.ItemType != ItemType.ExtractedChromatogram && plotItem.ItemType != ItemType.Spectrum)
            {
                throw new ArgumentException("Must be chromatogram or spectrum.");
            }

            // A missing dictionary is replaced so lookups below need no null checks. A
            // caller-supplied dictionary is copied, so it keeps its spectrum id keys.
            if (extraElementsToWrite == null)
            {
                extraElementsToWrite = new Dictionary<string, string>();
            }
            else
            {
                extraElementsToWrite = new Dictionary<string, string>(extraElementsToWrite);
            }

            Dictionary<string, string> elementKeyVal = new Dictionary<string, string>();
            IFXData fxdata = plotItem.DataObj as IFXData;
            // Items whose data object is not IFXData, or that have no peak list or a peak list not
            // marked reportable, write nothing.
            if (fxdata == null)
            {
                return;
            }

            IPeakList peakList = fxdata.ResultList.ResultOfType(typeof(IPeakList)) as IPeakList;
            if (peakList == null)
            {
                return;
            }

            if (!peakList.IsReportable)
            {
                return;
            }

            // Peak IDs are ordered by significance, highest first, and cut to GetPeakLimit. With a
            // limit of 10 on a 40-peak list, only the 10 most significant peaks are written.
            List<int> ids = peakList.MostSignificantPeaks(ResultAttribute.SignificanceProperty, SignificantPeaks.HighestFirst, GetPeakLimit(plotItem.ItemType, peakList));

            // Get the spectrum item to avoid repetitive querying
            Dictionary<string, string> spectrumItems = new Dictionary<string, string>();
            // The three spectrum ID keys are moved out of the extra elements into the key set
            // given to ResultAttributesToComplexType. They are supplied once per peak next to
            // ItemID and are not added again by the extra-element loop.
            if (extraElementsToWrite.ContainsKey("MSSpectrumID"))
            {
                spectrumItems.Add("MSSpectrumID", extraElementsToWrite["MSSpectrumID"]);
                extraElementsToWrite.Remove("MSSpectrumID");
            }

            if (extraElementsToWrite.ContainsKey("MSMSSpectrumID"))
            {
                spectrumItems.Add("MSMSSpectrumID", extraElementsToWrite["MSMSSpectrumID"]);
                extraElementsToWrite.Remove("MSMSSpectrumID");
            }

            if (extraElementsToWrite.ContainsKey("SourceSpectraID"))
            {
                spectrumItems.Add("SourceSpectraID", extraElementsToWrite["SourceSpectraID"]);
                extraElementsToWrite.Remove("SourceSpectraID");
            }

            // ItemID is the chromatogram or spectrum report ID passed in by the caller.
            spectrumItems.Add("ItemID", plotReportID.ToString(NumberFormatInfo.InvariantInfo));


            int nextIndex = 0;
            foreach (int id in ids)
            {
                elementKeyVal.Clear();
                string peakNumber = string.Empty;

                // Start - GetNthDataTableRow so that number is local and to zero
                if (plotItem.ItemType == ItemType.ExtractedChromatogram)
                {
                    // For chromatograms, PeakNumber is taken from the peak list's data table by
                    // position: the n-th written peak gets the PeakNumber of row n, counting from
                    // 0.
                    DataSet ds = peakList.DataSet;
                    peakNumber = ds.Tables[0].Rows[nextIndex]["PeakNumber"].ToString();
                    elementKeyVal.Add("PeakNumber", peakNumber);
                    nextIndex += 1;
                }
                // End - GetNthDataTableRow

                // Add individual peaks
                IPeak peak = peakList.PeakWithID(id);
                // Each peak's own result attributes form the element's content; its node name is
                // then set to ChromPeak or SpecPeak.
                ComplexType peakElement = ResultAttributesToComplexType(peak.ResultAttributeDefinitions, (IResultAttributes)peak, spectrumItems);
                if (plotItem.ItemType == ItemType.ExtractedChromatogram)
                {
                    peakElement.NodeName = "ChromPeak";
                }
                else
                {
                    peakElement.NodeName = "SpecPeak";
                }

                // Peak IDs are written 1-based, so internal ID 0 becomes PeakID 1.
                peakElement.ForeignKeys.Add("PeakID", Convert.ToString((id + 1), NumberFormatInfo.InvariantInfo));

                if (null != elementKeyVal)
                {
                    foreach (KeyValuePair<string, string> pair in elementKeyVal)
                    {
                        // Keys containing the letters ID go to foreign keys and all others to
                        // elements. CompoundID would be a foreign key, while Label would be an
                        // element.
                        if (pair.Key.Contains("ID"))
                        {
                            peakElement.ForeignKeys.Add(pair.Key, pair.Value);
                        }
                        else
                        {
                            peakElement.Elements.Add(pair.Key, pair.Value);
                        }
                    }
                }

                if (null != extraElementsToWrite)
                {
                    foreach (KeyValuePair<string, string> pair in extraElementsToWrite)
                    {
                        if (pair.Key.Contains("ID"))
                        {
                            peakElement.ForeignKeys.Add(pair.Key, pair.Value);
                        }
                        else
                        {
                            peakElement.Elements.Add(pair.Key, pair.Value);
                        }
                    }
                }

                // Here, we want to add db search results instead of lib search results, when necessary...
                if (writeDBSearchAttributesPerPeak)
                {
                    //Add DB Search
                    ICpdDbSearchResults dbSearch =
                        fxdata.ResultList.ResultOfType(typeof(ICpdDbSearchResults)) as ICpdDbSearchResults;
                    // Database attributes are added only where the peak has no element of that
                    // name yet, so the peak's own values take precedence. The hit list is matched
                    // on the peak's CenterX.
                    foreach (KeyValuePair<string, string> pair in GetDBSearchResultAtributes(dbSearch, peak.CenterX))
                    {
                        string temp;
                        if (!peakElement.Elements.TryGetValue(pair.Key, out temp))
                        {
                            peakElement.Elements.Add(pair.Key, pair.Value);
                        }
                    }
                }

                peakElement.WriteToXml(XmlTextWriter);
            }
        }

        /// <summary>
        ///Method to write the plot pairs. used only from Molecule Annotation report
        /// </summary>
        /// <param name="plots">Plot item array</param>
        /// <param name="ItemID">ItemID for the plot</param>
        protected void WritePlotPairs(IDataItem[] plots, int ItemID)
        {
            // Groups plots two per element. A PlotImagePair holds Title1, File1, Title2 and File2,
            // with images at a 0.75 height ratio. A lone last plot gets a single PlotImage with
            // Title and File at the default height. Three plots give one pair and then a
            // PlotImage; one plot gives only a PlotImage.
            int pane = 2;
            int currentPane = 0;
            bool firstTimeInLoop = true;

            for (int i = 0; i < plots.Length; i++)
            {
                if (currentPane == pane)
                {
                    currentPane = 0;
                }

                bool StillHavePlotsAndUnderPaneCount = false;

                // A plot stands alone only when it is the last one and would start a new group.
                if (i == plots.Length - 1 && currentPane == 0)
                {
                    StillHavePlotsAndUnderPaneCount = false;
                }
                else
                {
                    StillHavePlotsAndUnderPaneCount = true;
                }

                // A new element starts at the first plot of each group, carrying the shared
                // ItemID.
                if (currentPane == 0)
                {
                    if (StillHavePlotsAndUnderPaneCount)
                    {
                        XmlTextWriter.WriteStartElement("PlotImagePair");
                    }
                    else
                    {
                        XmlTextWriter.WriteStartElement("PlotImage");
                    }
                    XmlTextWriter.WriteElementString("ItemID", ItemID.ToString(NumberFormatInfo.InvariantInfo));
                    firstTimeInLoop = false;
                }
                currentPane++;
                IFXData data = plots[i].DataObj as IFXData;

                if (StillHavePlotsAndUnderPaneCount)
                {
                    XmlTextWriter.WriteElementString("Title" + currentPane.ToString(NumberFormatInfo.InvariantInfo), data.Title);
                }
                else
                {
                    XmlTextWriter.WriteElementString("Title", data.Title);
                }

                string fileName = "";
                if (StillHavePlotsAndUnderPaneCount)
                {
                    fileName = CreatePlotImageFile(plots[i], ExportedImageType.EMF, false, null, 0.75, true);
                }
                else
                {
                    fileName = CreatePlotImageFile(plots[i], ExportedImageType.EMF, false, null, 0, true);
                }
                if (StillHavePlotsAndUnderPaneCount)
                {
                    XmlTextWriter.WriteElementString("File" + currentPane.ToString(NumberFormatInfo.InvariantInfo), fileName);
                }
                else
                {
                    XmlTextWriter.WriteElementString("File", fileName);
                }

                // An element is closed after its second plot or after a lone plot; firstTimeInLoop
                // records whether an element is still open.
                if (currentPane == pane || !StillHavePlotsAndUnderPaneCount)
                {
                    XmlTextWriter.WriteEndElement();
                    firstTimeInLoop = true;
                }
            }

            if (!firstTimeInLoop)
            {
                XmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Method to get the Peak limit.
        /// </summary>
        /// <param name="itemType">Item type for which the peak limit is calculated</param>
        /// <param name="peakList">Peak list, to know the maximum number of peaks</param>
        /// <returns>Peak limit</returns>
        private int GetPeakLimit(ItemType itemType, IPeakList peakList)
        {
            // -1 means no limit and is replaced by the peak list's count, so an unlimited
            // chromatogram with 25 peaks gets 25. Limits exist only for chromatograms and spectra,
            // and the setting value is cast to int.
            int peakLimit = -1;

            if (itemType == ItemType.ExtractedChromatogram)
            {
                if (m_commonReportSettings.LimitChromPeaks)
                {
                    peakLimit = (int)m_commonReportSettings.MaxChromPeaks;
                }
            }
            else if (itemType == ItemType.Spectrum)
            {
                if (m_commonReportSettings.LimitSpectrumPeaks)
                {
                    peakLimit = (int)m_commonReportSettings.MaxSpectrumPeaks;
                }
            }
            if (-1 == peakLimit)
            {
                peakLimit = peakList.Count;
            }

            return peakLimit;
        }
      
        /// <summary>
        /// Method to write the DA Method xml element.
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        protected void WriteDAMethod()
        {
            // Writes the current DA method as one DAMethod element with its name, path and every
            // available parameter set, each with its parameters. The current method is cast to
            // QualDAMethod without a check.
            QualDAMethod method = m_appState.CurrentDAMethod as QualDAMethod;

            ComplexType daMethodElement = new ComplexType();
            daMethodElement.NodeName = "DAMethod";
            daMethodElement.Elements.Add("MethodName", method.MethodName);
            daMethodElement.Elements.Add("MethodPath", method.MethodDirectoryPath);

            ComplexType paramSets = new ComplexType();
            daMethodElement.Children.Add(paramSets); 
            paramSets.NodeName = "ParameterSets";

            // Add the default parameter sets first
            // Order the parameter sets according to the id
            IParameterSetEnumerator parameterSets = method.GetAvailableParameterSets();
            List<IParameterSet> listParameter = new List<IParameterSet>();
            foreach (IParameterSet paraSet in parameterSets)
            {
                listParameter.Add(paraSet);
            }

            // Parameter sets are ordered by UsageKey and, within each set, parameters by
            // DisplayName, so the output order does not depend on enumeration order.
            listParameter.Sort(new DAMethodComparer());
            foreach (IParameterSet paraSet in listParameter)
            {
                ComplexType paramSet = new ComplexType();
                paramSets.Children.Add(paramSet);
                // Each parameter set's element is named after its UsageKey, so the key must be a
                // valid XML name.
                paramSet.NodeName = paraSet.UsageKey;

                paramSet.Elements.Add("DisplayName", paraSet.DisplayName);

                ComplexType parameters = new ComplexType();
                paramSet.Children.Add(parameters);
                parameters.NodeName = "Parameters";

                List<IParameter> listParameters = new List<IParameter>();
                foreach (IParameter para in paraSet)
                {
                    listParameters.Add(para);
                }

                listParameters.Sort(new DAMethodComparer());
                foreach (IParameter para in listParameters)
                {
                    // The name is the trimmed display name, or else the trimmed usage key, with
                    // one trailing colon removed: Mass range: becomes Mass range.
                    string name = string.Empty;
                    if (para.DisplayName != null) name = para.DisplayName.Trim();
                    if (name.Length == 0) name = para.UsageKey.Trim();
                    if (name.Length > 0 && name[name.Length - 1] == ':')
                    {
                        name = name.Remove(name.Length - 1);
                    }

                    ComplexType par = new ComplexType();
                    par.NodeName = "Parameter";
                    par.Elements.Add("Name", name);

                    // Only RangeParameter and RangeCollectionParameter values are converted,
                    // matched by exact type. The decimal separator is replaced before the list
                    // separator. Under a culture with a comma decimal and a semicolon list
                    // separator, 100,5;200,5 becomes 100.5;200.5 and then 100.5,200.5. In the
                    // other order, the list commas would also turn into periods.
                    if (para.GetType() == typeof(RangeParameter) || para.GetType() == typeof(RangeCollectionParameter))
                    {
                        string temp = para.ValueString;
                        // Bug 3002: This is ok if we are talking about data within the application,
                        // but now we are talking about what is exported as within the report.  We need
                        // to convert the values into invariant cultural format so that Excel can work with it properly....
                        temp = temp.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, NumberFormatInfo.InvariantInfo.NumberDecimalSeparator);
                        temp = temp.Replace(CultureInfo.CurrentCulture.TextInfo.ListSeparator, CultureInfo.InvariantCulture.TextInfo.ListSeparator);
                        par.Elements.Add("Value", temp);
                    }
                    else
                    {
                        par.Elements.Add("Value", para.ValueString);
                    }
                    parameters.Children.Add(par);
                }
            }
            daMethodElement.WriteToXml(XmlTextWriter);
        }

        /// <summary>
        /// Orders parameter sets by UsageKey and parameters by DisplayName, both with the
        /// culture-sensitive String.CompareTo. Parameters with a null display name sort before all
        /// named ones and equal to each other.
        /// </summary>
        private class DAMethodComparer : IComparer<IParameterSet>, IComparer<IParameter>
        {
            public int Compare(IParameterSet x, IParameterSet y)
            {
                string nameX = x.UsageKey;
                string nameY = y.UsageKey;

                return nameX.CompareTo(nameY);
            }

            public int Compare(IParameter x, IParameter y)
            {
                string nameX = x.DisplayName;
                string nameY = y.DisplayName;

                if (x.DisplayName == null && y.DisplayName == null)
                {
                    return 0;
                }

                if (x.DisplayName == null && y.DisplayName != null)
                {
                    return -1;
                }

                if (x.DisplayName != null && y.DisplayName == null)
                {
                    return 1;
                }

                return nameX.CompareTo(nameY);
            }
        }

        /// <summary>
        /// Method to write a list of data item xmls.
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <param name="dataItems">List of data items</param>
        /// <param name="nodeTitle">Node's title</param>
        protected void WriteDataItemsInXML(IDataItem[] dataItems, string nodeTitle)
        {
            // Writes one element per item inside an element named nodeTitle. Each item's data
            // object serves as both attribute definitions and values, and each item gets its
            // report ItemID as a key.
            XmlTextWriter.WriteStartElement(nodeTitle);

            Dictionary<string, string> elementKeyValue = new Dictionary<string, string>();
            foreach (IDataItem item in dataItems)
            {
                // The key dictionary is reused between items and cleared first.
                elementKeyValue.Clear();
                elementKeyValue.Add("ItemID", item.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                ComplexType attrs = ResultAttributesToComplexType((IResultAttributeDefinitions)item.DataObj, (IResultAttributes)item.DataObj, elementKeyValue);
                attrs.WriteToXml(XmlTextWriter);
            }

            XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Method to write the result attributes in xml format
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <param name="resultAttrDef">Result attribute defination</param>
        /// <param name="resultAttrList">Collection of result attributes</param>
        /// <param name="idList">List of key value pairs</param>
        protected void WriteResultAttributesInXML(IResultAttributeDefinitions resultAttrDef,
            IResultAttributes resultAttrList, Dictionary<string, string> idList)
        {
            // Nothing is written when either argument is null.
            if (null == resultAttrList || null == resultAttrDef) return;
            ComplexType complexType = ResultAttributesToComplexType(resultAttrDef, resultAttrList, idList);
            complexType.WriteToXml(XmlTextWriter);
        }

        /// <summary>
        /// Convert result attributes to complext type
        /// </summary>
        /// <param name="resultAttrDef">Definitions of the attributes</param>
        /// <param name="resultAttrList">Container for the attributes</param>
        /// <param name="foreignKeys">List of foreign keys</param>
        /// <returns>Returns Complex type</returns>
        protected ComplexType ResultAttributesToComplexType(IResultAttributeDefinitions resultAttrDef, 
            IResultAttributes resultAttrList, Dictionary<string, string> foreignKeys)
        {
            // Converts a result object into a ComplexType named after its runtime type. Each
            // supported attribute that has a value becomes an element keyed by the attribute name.
            // Missing inputs give an empty ComplexType. Child result objects are converted
            // recursively and receive this element's foreign keys.
            if (null == resultAttrList || null == resultAttrDef) return new ComplexType();

            ComplexType complexType;
            if (null == foreignKeys)
            {
                complexType = new ComplexType();
            }
            else
            {
                complexType = new ComplexType(foreignKeys);
            }
            complexType.NodeName = resultAttrList.GetType().Name;

            foreach (ResultAttribute attr in resultAttrDef.SupportedAttributes)
            {
                if (resultAttrList.HasValue(attr))
                {
                    // SpeciesID becomes a foreign key named after the node instead of an element;
                    // a node named Species gets the key SpeciesID.
                    if (attr == ResultAttribute.SpeciesID)
                    {
                        string idName = complexType.NodeName + "ID";
                        string value = resultAttrList.ValueString(attr);
                        complexType.ForeignKeys.Add(idName, value);
                    }
                    else
                    {
                        string value;
                        // Enum-typed attributes are written by the enum value's name; all other
                        // attributes use the result object's own ValueString formatting.
                        if (resultAttrDef.Type(attr).BaseType == typeof(System.Enum))
                            value = resultAttrList.Value(attr).ToString();
                        else
                            value = resultAttrList.ValueString(attr);

                        complexType.Elements.Add(attr.ToString(), value);
                    }
                }
            }

            #region Nested Elements

            // Hit needs to be explored from MergedIDResultsPlus
            {
                // Only definitions that have a next level are explored. Which children are visited
                // depends on the runtime type name of the definitions object.
                IResultAttributeDefinitions nextLevel = resultAttrDef.NextLevel;
                if (null != nextLevel)
                {
                    switch (resultAttrDef.GetType().Name)
                    {
                        case "MergedIDHitPlus":
                        case "IonSpeciesPlus":
                        case "BioMatchMSMSDetailsPlus":
                             // Merged hits, ion species and MS/MS match details are enumerated as
                             // identification results, each converted with itself as both
                             // definitions and values.
                             foreach (IIdentificationResults identificationResults in resultAttrList as IEnumerable<IIdentificationResults>)
                            {
                                ComplexType idResult = ResultAttributesToComplexType(identificationResults, identificationResults, complexType.ForeignKeys);
                                complexType.Children.Add(idResult);
                            }
                        break;

                        // Explore the discovered formula from Formula Calculator Results
                        case "FormulaCalculatorResults":
                            // Formula results unfold into formula lists, lists into formulas, and
                            // each formula into its MS details and, when present, its MS/MS
                            // details.
                            foreach (IFormulaList fList in resultAttrList as IFormulaCalculatorResults)
                            {
                                ComplexType formulaListElement = ResultAttributesToComplexType(fList.ListAttributeDefinitions, (IResultAttributes)fList, complexType.ForeignKeys);
                                complexType.Children.Add(formulaListElement);
                            }
                            break;

                        // Explore the discovered formula from Formulat Calculator Results
                        case "FormulaList":
                            foreach (IFormula formula in resultAttrList as IFormulaList)
                            {
                                ComplexType formulaElement = ResultAttributesToComplexType(formula.ListAttributeDefinitions, (IResultAttributes)formula, complexType.ForeignKeys);
                                complexType.Children.Add(formulaElement);
                            }
                            break;

                        // Explore the MS and MSMS details from the formula
                        case "Formula":
                            foreach (IFormulaMsDetail ms in resultAttrList as IFormula)
                            {
                                ComplexType msDetails = ResultAttributesToComplexType(ms.ItemAttributeDefinitions, (IResultAttributes)ms, complexType.ForeignKeys);
                                complexType.Children.Add(msDetails);
                            }

                            if ((resultAttrList as IFormula).MsMsDetails != null)
                            {
                                foreach (IFormulaMsMsDetail msMs in (resultAttrList as IFormula).MsMsDetails)
                                {
                                    ComplexType msMsDetails = ResultAttributesToComplexType(msMs.ItemAttributeDefinitions, (IResultAttributes)msMs, complexType.ForeignKeys);
                                    complexType.Children.Add(msMsDetails);
                                }
                            }

                            break;

                        case "CpdDbSearchHitList":
                            ICpdDbSearchHitList dbSearchHitList = resultAttrList as ICpdDbSearchHitList;
                            foreach (ICpdDbSearchHit hit in dbSearchHitList)
                            {
                                // Each database hit becomes a child. A hit with a structure also
                                // gets a 200 by 120 StructureImage child with the parent's foreign
                                // keys plus a key named after the hit's type that holds its ID. A
                                // Structure getter that throws counts as no structure.
                                ComplexType searchHits = ResultAttributesToComplexType((IResultAttributeDefinitions)hit, (IResultAttributes)hit, complexType.ForeignKeys);

                                string structure = null;
                                
                                try
                                {
                                    structure = hit.Structure;
                                }
                                catch
                                {
                                    structure = string.Empty;
                                }

                                if (!String.IsNullOrEmpty(structure))
                                {
                                    StructureViewer viewer = new StructureViewer();
                                    string imagefileName = GetPlotImageFileName(ExportedImageType.BMP);
                                    viewer.GenerateBMP(hit.Structure, hit.CompoundName, imagefileName, new System.Drawing.Size(200, 120), false);

                                    ComplexType structureImage = new ComplexType();
                                    structureImage.NodeName = "StructureImage";

                                    foreach (string key in complexType.ForeignKeys.Keys)
                                    {
                                        structureImage.ForeignKeys.Add(key, complexType.ForeignKeys[key]);
                                    }

                                    structureImage.ForeignKeys.Add(hit.GetType().Name + "ID", hit.ID.ToString(NumberFormatInfo.InvariantInfo));
                                    structureImage.Elements.Add("File", Path.GetFileName(imagefileName));
                                    structureImage.Elements.Add("Title", hit.CompoundName);

                                    searchHits.Children.Add(structureImage);
                                }

                                complexType.Children.Add(searchHits);
                            }
                            break;

                        default:
                        {
                            // Any other definitions type writes its next level as a single child,
                            // using the definitions object also as the values.
                            ComplexType nextLevelElement = ResultAttributesToComplexType(nextLevel, (IResultAttributes)nextLevel,
                                                                                          complexType.ForeignKeys);
                            complexType.Children.Add(nextLevelElement);
                        }
                            break;
                    }
                }
            }


            #endregion

            // The caller decides where the element goes, by calling WriteToXml on the result.
            return complexType;
        }

        /// <summary>
        /// Method to get result attributes in an xml
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <param name="container">Container</param>
        /// <param name="elementKeyVal">Key value pair</param>
        /// <param name="attributesToIgnore">List of attributes to ignore</param>
        /// <param name="attributesToAdd">List of attributes to add</param>
        protected void GetResultAttributesInXML(object container,
            Dictionary<string, string> elementKeyVal, List<ResultAttribute> attributesToIgnore, List<ResultAttribute> attributesToAdd)
        {
            // Adds attribute name and ValueString pairs to elementKeyVal for attributes the
            // container supports and has values for. attributesToAdd, when given, replaces the
            // supported list, but each entry is still checked with IsSupported; attributesToIgnore
            // removes names. Dictionary.Add throws on a key already present, so elementKeyVal must
            // not already hold these names.
            IResultAttributeDefinitions resultAttrDef = container as IResultAttributeDefinitions;
            IResultAttributes resultAttrList = container as IResultAttributes;

            if (null == resultAttrList || null == resultAttrDef) return;
            List<ResultAttribute> supportedAttributes = resultAttrDef.SupportedAttributes;
            if (null != attributesToAdd)
            {
                supportedAttributes = attributesToAdd;
            }

            for (int iAtt = 0; iAtt < supportedAttributes.Count; ++iAtt)
            {
                ResultAttribute attr = supportedAttributes[iAtt];
                if (null == attributesToIgnore || !attributesToIgnore.Contains(attr))
                {
                    if (resultAttrDef.IsSupported(attr) && resultAttrList.HasValue(attr))
                    {
                        // Register result.....
                        elementKeyVal.Add(attr.ToString(), resultAttrList.ValueString(attr));
                    }
                }
            }
        }

        /// <summary>
        /// Method to get formatted value string
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <param name="value">Value to get the string for</param>
        /// <param name="dataValueType">Data value type</param>
        /// <param name="dataUnit">Data unit</param>
        /// <returns>Formatted value string</returns>
        protected static string ValueString(double value, DataValueType dataValueType, DataUnit dataUnit)
        {
            // Formats a value with the precision registered for its value type and unit. Without
            // registered precision, it is rounded to 1 digit.
            DisplayPrecisionType precType;
            long precDigits;
            IPrecisionInfo prec = Agilent.MassSpectrometry.DataAnalysis.PrecisionLibrary.GetPrecision(dataValueType, dataUnit);
            if (prec == null)
            {
                precDigits = 1;
                precType = DisplayPrecisionType.RoundedDisplay;
            }
            else
            {
                precDigits = prec.Digits;
                precType = prec.PrecisionType;
            }

            return Agilent.MassSpectrometry.DataAnalysis.BaseUtilities.FormatDouble(value, precType, precDigits);
        }

        /// <summary>
        /// Get database search results for a compound
        /// </summary>
        /// <param name="dbSearchResults">Results file</param>
        /// <param name="mz">mass/charge</param>
        /// <returns>List of key vlaue pairs correspoding to the attributes</returns>
        protected Dictionary<string, string> GetDBSearchResultAtributes(ICpdDbSearchResults dbSearchResults, double mz)
        {
            // Returns the attribute pairs of the hit list matching mz and of that list's best hit.
            // The dictionary is empty when there are no results, no list within tolerance, or no
            // such attributes. Both groups go into the same dictionary, so their names must
            // differ.
            Dictionary<string, string> elementKeyValue = new Dictionary<string, string>();
            if (null == dbSearchResults)
            {
                return elementKeyValue;
            }

            ICpdDbSearchHitList dbSearchHitList = FindClosestDbSearchHitList(dbSearchResults, mz);
            if (null == dbSearchHitList)
            {
                return elementKeyValue;
            }

            // write the list of attributes for search hit list
            List<ResultAttribute> attrs = new List<ResultAttribute>();
            attrs.Add(ResultAttribute.MzAlgorithm);
            attrs.Add(ResultAttribute.MatchScoreFactors);
            attrs.Add(ResultAttribute.Mz);
            attrs.Add(ResultAttribute.X);
            attrs.Add(ResultAttribute.CollisionEnergy);
            GetResultAttributesInXML(dbSearchHitList, elementKeyValue, null, attrs);

            // Get the score, best hit and search results in an xml
            attrs = new List<ResultAttribute>();

            attrs.Add(ResultAttribute.TotalScore);
            attrs.Add(ResultAttribute.MatchScore);
            attrs.Add(ResultAttribute.SearchAsMz);
            attrs.Add(ResultAttribute.SearchAsX);
            attrs.Add(ResultAttribute.MzDelta);
            attrs.Add(ResultAttribute.HitCount);
            attrs.Add(ResultAttribute.TopHitCount);
            attrs.Add(ResultAttribute.CompoundName);
            attrs.Add(ResultAttribute.ExtCompoundID);
            attrs.Add(ResultAttribute.CompoundClass);
            attrs.Add(ResultAttribute.IsBestHit);
            attrs.Add(ResultAttribute.BestHitIndex);
            attrs.Add(ResultAttribute.FormulaDelta);
            attrs.Add(ResultAttribute.Formula);
            attrs.Add(ResultAttribute.MolecularFormula);
            attrs.Add(ResultAttribute.MassDelta);
            attrs.Add(ResultAttribute.Mass);
            attrs.Add(ResultAttribute.DatabaseID);
            attrs.Add(ResultAttribute.TrianglePlotName);
            // When the list has no best hit, only the list-level attributes are returned.
            ICpdDbSearchHit bestHit = dbSearchHitList.BestHit;
            if (null != bestHit)
            {
                GetResultAttributesInXML(bestHit, elementKeyValue, null, attrs);
            }

            return elementKeyValue;
        }

        /// <summary>
        /// Find the closest database hit
        /// </summary>
        /// <param name="dbSearchResults">Results Object</param>
        /// <param name="mz">mass/charge</param>
        /// <returns>Returns DB search hit list</returns>
        private static ICpdDbSearchHitList FindClosestDbSearchHitList(ICpdDbSearchResults dbSearchResults, double mz)
        {
            // Keeps the list with the smallest relative m/z difference below 0.00000005. For mz
            // 500, a list at 500.00002 differs by 0.00000004 and qualifies, while one at 500.0001
            // differs by 0.0000002 and does not. A list with Mz 0 gives an infinite or NaN
            // difference, which fails the test, and a list whose Mz throws is skipped.
            double delta = double.MaxValue;
            double tempDelta;
            ICpdDbSearchHitList closestHitList = null;

            // iterate thru a collection of ICpdDbSearchHitList items
            foreach (ICpdDbSearchHitList item in dbSearchResults)
            {
                try
                {
                    tempDelta = Math.Abs((item.Mz - mz) / item.Mz);
                }
                catch (Exception )
                {
                    continue;
                }
                if (tempDelta < 0.00000005 && tempDelta < delta)
                {
                    delta = tempDelta;
                    closestHitList = item;
                }
            }
            return closestHitList;
        }

        /// <summary>
        /// Method to write the Database search attributes
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <param name="dataItem">Data item</param>
        /// <param name="itemIDName">Item ID name inside the xml</param>
        /// <param name="itemID">Item ID</param>
        protected void WriteDbSearchTable(IDataItem dataItem, string itemIDName, int itemID)
        {
            // Compound items write each non-empty database search result under its runtime type
            // name, with each hit list cut by LimitHits. Spectrum items write the first such
            // result with each non-empty hit list and no hit limit. Other item types write
            // nothing.
            Dictionary<string, string> idList = new Dictionary<string, string>();
            idList.Add(itemIDName, itemID.ToString(NumberFormatInfo.InvariantInfo));

            if (dataItem.ItemType == ItemType.SpeciesCompound)
            {
                ICompound cpdObj = dataItem.InnerDataObject as ICompound;

                // Add search hits
                // iterate thru a collection of results
                foreach (IResult childRes in cpdObj.ResultList)
                {
                    ICpdDbSearchResults searchResults = childRes as ICpdDbSearchResults;
                    // For now only handle the first iteration of CpdDbSearchResults
                    if (searchResults != null && searchResults.Count > 0 && searchResults[0].Count > 0)
                    {
                        // A result is written only when its first hit list has hits. Its later hit
                        // lists are written even when they are empty.
                        XmlTextWriter.WriteStartElement(searchResults.GetType().Name);
                        XmlTextWriter.WriteElementString(itemIDName, itemID.ToString(NumberFormatInfo.InvariantInfo));

                        // iterate thru all hits for each search
                        foreach (ICpdDbSearchHitList hitList in searchResults)
                        {
                            // Hit lists are converted with their list definitions and the item ID
                            // key; LimitHits then trims the hits nested under each list.
                            ComplexType resAttrs = ResultAttributesToComplexType(hitList.ListAttributeDefinitions, (IResultAttributes)hitList, idList);
                            LimitHits(ref resAttrs);
                            resAttrs.WriteToXml(XmlTextWriter);
                        }

                        XmlTextWriter.WriteEndElement();
                    }
                }
            }
            else if (dataItem.ItemType == ItemType.Spectrum)
            {
                IFXData fxData = dataItem.DataObj as IFXData;
                if (fxData != null)
                {
                    ICpdDbSearchResults searchResults =
                        fxData.ResultList.ResultOfType(typeof(ICpdDbSearchResults)) as ICpdDbSearchResults;
                    if (searchResults != null && searchResults.Count > 0)
                    {
                        XmlTextWriter.WriteStartElement(searchResults.GetType().Name);
                        XmlTextWriter.WriteElementString(itemIDName, itemID.ToString(NumberFormatInfo.InvariantInfo));
                        foreach (ICpdDbSearchHitList hitList in searchResults)
                        {
                            if (hitList != null && hitList.Count > 0)
                            {
                                ComplexType resAttrs = ResultAttributesToComplexType((IResultAttributeDefinitions)hitList, (IResultAttributes)hitList, idList);
                                resAttrs.WriteToXml(XmlTextWriter);
                            }
                        }

                        XmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Method to write the combined ID results table
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <param name="dataItem">Data item</param>
        /// <param name="itemIDName">Item ID name inside the xml</param>
        /// <param name="itemID">Item ID</param>
        protected void WriteCombinedIDResultsTable(IDataItem dataItem, string itemIDName, int itemID)
        {
            // Writes the combined identification results of a compound; other item types write
            // nothing.
            Dictionary<string, string> idList = new Dictionary<string, string>();
            idList.Add(itemIDName, itemID.ToString(NumberFormatInfo.InvariantInfo));

            if (dataItem.ItemType == ItemType.SpeciesCompound)
            {
                ICompound cpdObj = dataItem.InnerDataObject as ICompound;

                // iterate thru a collection of results
                foreach (IResult childRes in cpdObj.ResultList)
                {
                    ICombinedIDResultsPlus searchResults = childRes as ICombinedIDResultsPlus;
                    if (searchResults != null && searchResults.Count > 0)
                    {
                        XmlTextWriter.WriteStartElement(searchResults.GetType().Name);
                        XmlTextWriter.WriteElementString(itemIDName, itemID.ToString(NumberFormatInfo.InvariantInfo));
                        IdentificationResultsComparer comparer = new IdentificationResultsComparer();
                        // Sorting with IdentificationResultsComparer and then reversing puts the
                        // results in descending comparer order. This also reorders the compound's
                        // own result list.
                        searchResults.Sort(comparer);
                        searchResults.Reverse();
                        // iterate thru all hits for each search
                        int count = 0;
                        foreach (IIdentificationResults hits in searchResults)
                        {
                            IMergedIDHitPlus hitRes = hits as IMergedIDHitPlus;
                            if (hitRes != null)
                            {
                                // At most ten merged hits are written per result, because the loop
                                // stops once count reaches 10. Entries that are not merged hits
                                // are skipped and not counted.
                                if (count > 9) break;
                                ComplexType resAttrs = ResultAttributesToComplexType(hitRes.ItemAttributeDefinitions, (IResultAttributes)hitRes, idList);
                                LimitHits(ref resAttrs);
                                resAttrs.WriteToXml(XmlTextWriter);
                                ++count;
                            }

                        }
                        XmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Method to print out the Library search results
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <param name="dataItem">Data item</param>
        /// <param name="showLibrarySpectrum">Flag to indicate if to show library spectrum</param>
        /// <param name="showDifferenceSpectrum">Flag to indicate if to show difference spectrum</param>
        protected void WriteLibrarySearchResults(IDataItem dataItem, bool showLibrarySpectrum, bool showDifferenceSpectrum)
        {
            // Put this line up here for speed reasons
            ISpectralLibrarySearchResult resultSearch = null;

            // Looks for a spectral library search result on a spectrum's data object or a
            // compound's inner object. Other item types, a missing result, or a result without
            // hits write nothing.
            Dictionary<string, string> idList = new Dictionary<string, string>();
            idList.Add("ItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));

            if (dataItem.ItemType == ItemType.Spectrum)
            {
                IFXData fxData = dataItem.DataObj as IFXData;
                resultSearch =
                    fxData.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult)) as ISpectralLibrarySearchResult;
            }
            else if (dataItem.ItemType == ItemType.SpeciesCompound)
            {
                ICompound cpdObj = dataItem.InnerDataObject as ICompound;
                resultSearch =
                    cpdObj.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult)) as ISpectralLibrarySearchResult;
            }

            if (resultSearch != null)
            {
                if (resultSearch.Hits.Count > 0)
                {
                    ComplexType cplxTypeSearch = new ComplexType();
                    cplxTypeSearch.NodeName = resultSearch.GetType().Name;
                    cplxTypeSearch.ForeignKeys.Add("ItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));

                    foreach (ISpectralLibrarySearchHit hit in resultSearch.Hits)
                    {
                        // Each hit is converted with the item ID key and then receives optional
                        // structure, library spectrum and difference spectrum image children.
                        ComplexType cplxTypeHit = ResultAttributesToComplexType(hit as IResultAttributeDefinitions, hit as IResultAttributes, idList);

                        // create tthe cairo stuff for the structure
                        if (!string.IsNullOrEmpty(hit.Structure))
                        {
                            // The structure is drawn as a 200 by 120 bitmap. Its element links to
                            // the item and to the hit through a key named after the hit's type.
                            StructureViewer viewer = new StructureViewer();
                            string imagefileName = GetPlotImageFileName(ExportedImageType.BMP);                            
                            viewer.GenerateBMP(hit.Structure, hit.CompoundName, imagefileName, new System.Drawing.Size(200, 120), false);

                            ComplexType structureImage = new ComplexType();
                            structureImage.NodeName = "StructureImage";
                            structureImage.ForeignKeys.Add("ItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                            structureImage.ForeignKeys.Add(hit.GetType().Name + "ID", hit.ID.ToString(NumberFormatInfo.InvariantInfo));
                            
                            structureImage.Elements.Add("File", Path.GetFileName(imagefileName));
                            structureImage.Elements.Add("Title", hit.CompoundName);
                            cplxTypeHit.Children.Add(structureImage);
                        }

                        // create the images
                        string libSpecFilePath = string.Empty;
                        string specDiffFilePath = string.Empty;
                        if (showDifferenceSpectrum || showLibrarySpectrum)
                        {
                            // Images for each hit are always requested as bitmaps and drawn by
                            // CreateLibrarySpectrumPerHit from the hit's library and target
                            // spectra.
                            CreateLibrarySpectrumPerHit(dataItem, ExportedImageType.BMP, hit, showLibrarySpectrum, showDifferenceSpectrum,
                                                                             out libSpecFilePath,
                                                                             out specDiffFilePath);
                        }

                        if (showLibrarySpectrum)
                        {
                            ComplexType cplxTypeLibSpecImage = new ComplexType();
                            cplxTypeLibSpecImage.NodeName = "LibrarySpectrumImage";
                            // For items in the compound group, the image is keyed to the parent
                            // item's ID instead of the item's own.
                            if (dataItem.ItemGroup == ItemGroup.Compound)
                            {
                                cplxTypeLibSpecImage.ForeignKeys.Add("ItemID", dataItem.ParentID.ToString(NumberFormatInfo.InvariantInfo));
                            }
                            else
                            {
                                cplxTypeLibSpecImage.ForeignKeys.Add("ItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                            }
                            // If the image was not made, the path is empty, and File is written
                            // empty.
                            cplxTypeLibSpecImage.Elements.Add("File", Path.GetFileName(libSpecFilePath));
                            cplxTypeLibSpecImage.Elements.Add("Title", string.Empty);

                            cplxTypeHit.Children.Add(cplxTypeLibSpecImage);
                        }

                        if (showDifferenceSpectrum)
                        {
                            ComplexType cplxTypeDiffSpecImage = new ComplexType();
                            cplxTypeDiffSpecImage.NodeName = "DiffSpectrumImage";
                            if (dataItem.ItemGroup == ItemGroup.Compound)
                            {
                                cplxTypeDiffSpecImage.ForeignKeys.Add("ItemID", dataItem.ParentID.ToString(NumberFormatInfo.InvariantInfo));
                            }
                            else
                            {
                                cplxTypeDiffSpecImage.ForeignKeys.Add("ItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                            }

                            cplxTypeDiffSpecImage.Elements.Add("File", Path.GetFileName(specDiffFilePath));
                            cplxTypeDiffSpecImage.Elements.Add("Title", string.Empty);
                            cplxTypeHit.Children.Add(cplxTypeDiffSpecImage);
                        }

                        cplxTypeSearch.Children.Add(cplxTypeHit);
                    }

                    cplxTypeSearch.WriteToXml(XmlTextWriter);
                }
            }
        }

        /// <summary>
        /// Method to write the neutral losses
        /// </summary>
        /// <remarks>
        /// This method is not dependent on the method we chose to give the report output. It will give the same xml
        /// </remarks>
        /// <see cref="Agilent.MassSpectrometry.DataAnalysis.IFormulaCalculatorResults"/>
        /// <param name="cpdChildren">Compound children's data items</param>
        protected ComplexType GetFormulaCalculatorResults(List<IDataItem> cpdChildren)
        {
            // Returns the formula calculator results of the first child mass spectrum that has
            // any, or an empty ComplexType when none has.
            foreach (IDataItem child in cpdChildren)
            {
                IMassSpectrum spectrum = child.InnerDataObject as IMassSpectrum;

                if (spectrum != null)
                {
                    IFormulaCalculatorResults formulaResults = spectrum.ResultList.ResultOfType(typeof(IFormulaCalculatorResults)) as IFormulaCalculatorResults;
                    if (formulaResults != null)
                    {
                        // Add the neutral losses as full specturm as opposed to rarely refered.
                        return GetFormulaCalculatorResults(formulaResults);
                    }
                }
            }

            return new ComplexType();
        }

        protected ComplexType GetFormulaCalculatorResults(Agilent.MassSpectrometry.DataAnalysis.IFormulaCalculatorResults formulaResults)
        {
            // Null gives an empty ComplexType. Otherwise each formula list becomes a child,
            // trimmed by LimitHits, under an element named after the results' runtime type, with
            // no foreign keys.
            if (null == formulaResults) return new ComplexType();

            ComplexType cplxType = new ComplexType();
            cplxType.NodeName = formulaResults.GetType().Name;

            foreach (IFormulaList result in formulaResults)
            {
                ComplexType formulaList = ResultAttributesToComplexType(result.ListAttributeDefinitions, (IResultAttributes)result, null);
                LimitHits(ref formulaList);
                cplxType.Children.Add(formulaList);                
            }

            return cplxType;
        }

        private static void WritePlotImageToFile(IAppState appState, ExportedImageType imageType, 
            UIUpdateDisplayPlotControlBase plotControl, double heightByWidthRatio, string imageFilename)
        {
            // A positive ratio sets the control height from its width: 800 pixels wide at 0.75
            // becomes 600 high. Zero or a negative ratio keeps the current height.
            if (heightByWidthRatio > 0)
            {
                // If the height over width ratio is more than zero, then calculate the height from the width
                double width = Convert.ToDouble(plotControl.Width);
                double height = width * heightByWidthRatio;
                plotControl.Height = Convert.ToInt32(height);
            }

            // Create the file and write to it.
            using (FileStream fstream = new System.IO.FileStream(imageFilename, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                switch (ExportedImageType.BMP) // libgdiplus records no metafile: always a bitmap
                {
                    // Bitmap was an option
                    case ExportedImageType.BMP:
                        // create our own 24-bit color image for writing to
                        System.Drawing.Bitmap fileBitmap = new System.Drawing.Bitmap(plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height,
                            System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        // The bitmap takes the size of pane [0,0], and only that pane is drawn, so
                        // other panes of the control never reach the file.
                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(fileBitmap))
                        {
                            DrawPlotGraphics(plotControl, g);
                        }
                        // The bitmap is saved to the stream before it is disposed; the code after
                        // the switch then flushes and closes the stream.
                        fileBitmap.Save(fstream, System.Drawing.Imaging.ImageFormat.Bmp);
                        fileBitmap.Dispose();
                        break;
                    case ExportedImageType.EMF:
                        // create the metafile, a fundamental step
                        using ( System.Drawing.Graphics emfGraphics = plotControl.CreateGraphics())
                        {
                            IntPtr hdc = emfGraphics.GetHdc();
                            System.Drawing.Imaging.Metafile metafilePic;
                            try
                            {
                                metafilePic = new System.Drawing.Imaging.Metafile(fstream, hdc, new System.Drawing.Rectangle(0, 0,
                                                      plotControl.Panes[0, 0].Width + 1,
                                                      plotControl.Panes[0, 0].Height + 1),
                                                  System.Drawing.Imaging.MetafileFrameUnit.Pixel);

                            }
                            finally
                            {
                                emfGraphics.ReleaseHdc(hdc);
                                emfGraphics.Dispose();
                            }

                            using (metafilePic)
                            using (System.Drawing.Graphics metaGraphics = System.Drawing.Graphics.FromImage(metafilePic))
                            {
                                DrawPlotGraphics(plotControl, metaGraphics);
                            }
                        }
                        break;
                    default:
                        throw new ArgumentException(imageType.ToString());
                }

                fstream.Flush();
                fstream.Close();
            }
        }

        private static void DeletePlotItemFromPlotControl(IDataItem plotItem, UIUpdateDisplayPlotControlBase plotControl)
        {
            if (plotControl.InvokeRequired)
            {
                deleteItemDelegate deleItem = new deleteItemDelegate(plotControl.DeleteItem);
                deleItem.Invoke(plotItem);
            }
            else
            {
                plotControl.DeleteItem(plotItem);
            }
        }

        private static void DrawPlotGraphics(UIUpdateDisplayPlotControlBase plotControl, System.Drawing.Graphics graphics)
        {
            if (plotControl.InvokeRequired)
            {
                drawToDelegate drawDelegate = plotControl.Panes[0, 0].DrawTo;
                drawDelegate.Invoke(graphics, 0, 0, plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height);
            }
            else
            {
                plotControl.Panes[0, 0].DrawTo(graphics, 0, 0, plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height);
            }
        }

        /// <summary>
        /// Draws one pane of a plot control into a 24-bit bitmap written to the stream.
        /// </summary>
        private static void WritePaneBitmap(Pane pane, Stream stream)
        {
            // The bitmap is 24-bit RGB at the pane's size, drawn from the origin and saved as BMP
            // into the caller's stream, which this method does not close.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(pane.Width, pane.Height,
                System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    pane.DrawTo(g, 0, 0, pane.Width, pane.Height);
                }
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// Method to export the structure information
        /// </summary>
        /// <param name="dataItem">Data item</param>
        protected void ExportStructureInformation(IDataItem dataItem)
        {
            // For a non-null item, a 256 by 176 structure bitmap is attempted. An
            // IdentifiedStructureImage element with the returned title is written only when the
            // viewer reports that a structure was drawn.
            if (null != dataItem)
            {
                string imageFilename = string.Empty;
                string imageTitle;

                StructureViewer viewer = new StructureViewer();
                imageFilename = GetPlotImageFileName(ExportedImageType.BMP);
                bool displayedStruct = viewer.GenerateBMP(dataItem, imageFilename, new System.Drawing.Size(256, 176), false, out imageTitle);
                if (displayedStruct)
                {
                    ComplexType cplxType = new ComplexType();
                    cplxType.NodeName = "IdentifiedStructureImage";
                    cplxType.ForeignKeys.Add("ItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                    cplxType.Elements.Add("File", Path.GetFileName(imageFilename));
                    cplxType.Elements.Add("Title", imageTitle);
                    cplxType.WriteToXml(XmlTextWriter);
                }
            }
        }

        /// <summary>
        /// Method to Export of library spectrum or diff spectrum.
        /// </summary>
        /// <param name="dataItem">Data item</param>
        /// <param name="showLibrarySpectrum">Flag to show library spectrum</param>
        /// <param name="showDifferenceSpectrum">Flag to show difference spectrum</param>
        protected void ExportLibrarySpectrum(IDataItem dataItem, bool showLibrarySpectrum, bool showDifferenceSpectrum)
        {
            // Builds the library and difference spectrum bitmaps for the item, then writes a
            // LibrarySpectrumImage or DiffSpectrumImage element for each flag that is set.
            // Compound-group items are keyed to the parent ID. File is empty when an image was not
            // made.
            if (null != dataItem)
            {
                string libSpecFilePath, specDiffFilePath;
                CreateLibrarySpectrumImageFile(dataItem, ExportedImageType.BMP, showLibrarySpectrum, showDifferenceSpectrum,
                                                                 out libSpecFilePath,
                                                                 out specDiffFilePath);
                if (showLibrarySpectrum)
                {
                    ComplexType cplxType = new ComplexType();
                    cplxType.NodeName = "LibrarySpectrumImage";

                    if (dataItem.ItemGroup == ItemGroup.Compound)
                   {
                       cplxType.ForeignKeys.Add("ItemID", dataItem.ParentID.ToString(NumberFormatInfo.InvariantInfo));
                   }

                   else
                   {
                       cplxType.ForeignKeys.Add("ItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                   }


                    cplxType.Elements.Add("File", Path.GetFileName(libSpecFilePath));
                    cplxType.Elements.Add("Title", string.Empty);
                    cplxType.WriteToXml(XmlTextWriter);
                }

                if (showDifferenceSpectrum)
                {
                    ComplexType cplxType = new ComplexType();
                    cplxType.NodeName = "DiffSpectrumImage";

                    if (dataItem.ItemGroup == ItemGroup.Compound)
                    {
                        cplxType.ForeignKeys.Add("ItemID", dataItem.ParentID.ToString(NumberFormatInfo.InvariantInfo));
                    }

                    else
                    {
                        cplxType.ForeignKeys.Add("ItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                    }

                    cplxType.Elements.Add("File", Path.GetFileName(specDiffFilePath));
                    cplxType.Elements.Add("Title", string.Empty);
                    cplxType.WriteToXml(XmlTextWriter);
                }
            }
        }

        /// <summary>
        /// Get a file name for the plot image that does not exist yet
        /// </summary>
        /// <param name="imageType">Image type to get </param>
        /// <returns></returns>
        private string GetPlotImageFileName(ExportedImageType imageType)
        {
            string imageFilename = "";
            do
            {
                // Random names are drawn until one is not on disk. The full path is returned, and
                // callers put only the file name into the XML.
                imageFilename = m_tempReportLocation + ImageFilePrefix + Path.GetRandomFileName();
                switch (ExportedImageType.BMP) // the images are bitmaps, see WritePlotImageToFile
                {
                    case ExportedImageType.BMP:
                        imageFilename += ".bmp";
                        break;
                    case ExportedImageType.EMF:
                        imageFilename += ".emf";
                        break;
                    default:
                        throw new ArgumentException(imageType.ToString());
                }
            } while (File.Exists(imageFilename));
            return imageFilename;
        }

        /// <summary>
        /// Method to add plot to plot control
        /// </summary>
        /// <param name="plotControl">Plot control</param>
        /// <param name="plotItem">Plot item</param>
        /// <param name="plotPref">Plot preferences</param>
        private static void AddPlotToPlotControl(UIUpdateDisplayPlotControlBase plotControl, IDataItem plotItem, IPlotPreferences plotPref)
        {
            // Adds the item, applies its zoom ranges, autoscales each axis without a range, and
            // clears the pane selection. The X and Y branches call ChangeZoomRange with true and
            // false; a null or empty range leaves that axis to Autoscale.
            IUIUpdateDisplay uiUpdateDisplay = plotControl;
            if (plotControl.InvokeRequired)
            {
                addItemDelegate addData = uiUpdateDisplay.AddItem;
                addData.Invoke(plotItem, true);
            }
            else
                uiUpdateDisplay.AddItem(plotItem, true);

            bool autoscaleX = true;
            if (plotPref.XZoomRange != null && !plotPref.XZoomRange.IsEmpty())
            {
                if (plotControl.InvokeRequired)
                {
                    changeZoomRangeDelegate zoomRange = new changeZoomRangeDelegate(plotControl.ChangeZoomRange);
                    zoomRange.Invoke(true, plotItem);
                }
                else
                    plotControl.ChangeZoomRange(true, plotItem);
                autoscaleX = false;
            }
            bool autoscaleY = true;
            if (plotPref.YZoomRange != null && !plotPref.YZoomRange.IsEmpty())
            {
                if (plotControl.InvokeRequired)
                {
                    changeZoomRangeDelegate zoomRange = new changeZoomRangeDelegate(plotControl.ChangeZoomRange);
                    zoomRange.Invoke(false, plotItem);
                }
                else
                    plotControl.ChangeZoomRange(false, plotItem);
                autoscaleY = false;
            }
            // Autoscale runs per axis only where no range was applied, so a fixed X range still
            // leaves Y autoscaled.
            if (autoscaleX)
                plotControl.Autoscale(PlotAutoscaleMode.AutoscaleX);
            if (autoscaleY)
            plotControl.Autoscale(PlotAutoscaleMode.AutoscaleY);
            if (plotControl.InvokeRequired)
            {
                unselectAllPanesDelegate unselectAllPanes = new unselectAllPanesDelegate(plotControl.UnselectAllPanes);
                unselectAllPanes.Invoke();
            }
            else
                plotControl.UnselectAllPanes();
        }

        /// <summary>
        /// Method to initialize plot control
        /// </summary>
        /// <param name="plotGroup">Plot group</param>
        /// <param name="plotType">Plot Type</param>
        /// <param name="specType">Spectrum Type</param>
        /// <param name="fontSizeMultiple">Font size multipleier</param>
        /// <param name="showIsotopAbundance">Flag to show isotope abundance</param>
        /// <returns>Agilent.MassSpectrometry.DataAnalysis.PlotControl Associated to selected Plot type</returns>
        protected virtual UIUpdateDisplayPlotControlBase InitializePlotControl(IAppState appState, ItemGroup plotGroup, ItemType plotType, int specType, double fontSizeMultiple, bool showIsotopAbundance)
        {
            // Virtual, so a derived class can return a different control; the default builds one
            // of the standard controls below.
            return InitializePlotControlStatic(appState, plotGroup, plotType, specType, fontSizeMultiple, showIsotopAbundance);
        }

        private static UIUpdateDisplayPlotControlBase InitializePlotControlStatic(IAppState appState, ItemGroup plotGroup, 
            ItemType plotType, int specType, double fontSizeMultiple, bool showIsotopAbundance)
        {
            // Chromatograms get a chromatogram control, spectra a spectrum control, and spectral
            // search results of any other item type a mirror plot; anything else throws. Vertical
            // peak labels follow the chromatogram, MS or deconvoluted label settings. A spectrum
            // with specType 0, or any other value, gets no setting here.
            UIUpdateDisplayPlotControlBase plotControl = null;
            switch (plotType)
            {
                case ItemType.ExtractedChromatogram:
                    plotControl = new ChromatogramUIUpdateDisplay();

                    IPSetPeakLabel pSetPeakLabelChrom = appState.GetParameterSet(QualAppSettingsMethod.ParamKeyChromPeakLabel)
                                                               as IPSetPeakLabel;
                    plotControl.VerticalPeakLabels = pSetPeakLabelChrom.VerticalLabels;

                    break;

                case ItemType.Spectrum:
                    plotControl = new SpectrumUIUpdateDisplay();

                    if ((MSSpecType)specType == MSSpecType.MassSpectrum ||
                        (MSSpecType)specType == MSSpecType.TandemMS)
                    {
                        // This is the ms or ms/ms spectrum
                        IPSetPeakLabel pSetPeakLabelMass = appState.GetParameterSet(
                            QualAppSettingsMethod.ParamKeyMsPeakLabel) as IPSetPeakLabel;
                        plotControl.VerticalPeakLabels = pSetPeakLabelMass.VerticalLabels;
                    }
                    else if ((MSSpecType)specType == MSSpecType.EsiDeconvolutedMassSpectrum)
                    {
                        // This is the deconvoluted spectrum
                        IPSetPeakLabel pSetPeakLabelDecon = appState.GetParameterSet(
                            QualAppSettingsMethod.ParamKeyDeconvolutedPeakLabel) as IPSetPeakLabel;
                        plotControl.VerticalPeakLabels = pSetPeakLabelDecon.VerticalLabels;
                    }
                    break;
                default:
                    if (plotGroup == ItemGroup.SpecSearchResults)
                    {
                        // The mirror plot shows the X axis line, takes its title suffix from
                        // MirrorPlotStrings and uses the deconvoluted peak label setting.
                        plotControl = new SpectrumMirrorPlotUIUpdateDisplay()
                        {
                            SuffixToRemoveFromTitle = MirrorPlotStrings.DeconMirrorSuffixToRemove,
                            ShowXAxisLine = true 
                        };
                        IPSetPeakLabel pSetPeakLabelDecon = appState.GetParameterSet(
                            QualAppSettingsMethod.ParamKeyDeconvolutedPeakLabel) as IPSetPeakLabel;
                        plotControl.VerticalPeakLabels = pSetPeakLabelDecon.VerticalLabels;
                    }
                    else
                    {
                        throw new ArgumentException(plotType.ToString());
                    }
                    break;
            }

            if (null != plotControl)
            {
                // BeginInit and EndInit bracket the basic layout: 800 by 300 pixels at the origin,
                // one row and one column per page, no panes yet, and list mode off.
                plotControl.BeginInit();
                plotControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right;
                plotControl.ListModeSupported = false;
                plotControl.Location = new System.Drawing.Point(0, 0);
                plotControl.Name = "plotControl";
                plotControl.NumColumnsPerPage = 1;
                plotControl.NumRowsPerPage = 1;
                plotControl.PaneMode = PaneMode.NonContiguousPanes;
                plotControl.Panes.ColumnCount = 0;
                plotControl.Panes.RowCount = 0;
                plotControl.SelectedPaneBorderColor = System.Drawing.Color.Cyan;
                plotControl.Size = new System.Drawing.Size(800, 300);
                plotControl.Text = "ReportGenerator_PlotControl";
                plotControl.BackColor = System.Drawing.Color.White;
                plotControl.EndInit();

                IPSetLineDefinitions pSetLineDefinitions = appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as
                    IPSetLineDefinitions;
                plotControl.ShowGridlines = pSetLineDefinitions.ShowPlotGrid;
                // The font size is the user's size times 1.35, and times 1.75 more when
                // fontSizeMultiple is positive. Only the sign of fontSizeMultiple matters, so 10
                // becomes 13.5 or 23.625.
                float fontsize = (float)(pSetLineDefinitions.PlotFontSize * DefaultReportPlotFontScale);
                if (fontSizeMultiple > 0) fontsize *= 1.75f;
                plotControl.Font = new System.Drawing.Font(plotControl.Font.FontFamily, fontsize, pSetLineDefinitions.PlotFontStyle);
                // The control gets the same key under which the Create…ImageFile methods store
                // their report preferences.
                plotControl.OverridePlotPreferencesKey = ReportOverride;

                //display line preferences
                if (plotType == ItemType.ExtractedChromatogram)
                {
                    PSetChromAnnotation pSetChromAnnotation = appState.GetParameterSet(QualAppSettingsMethod.ParamKeyChromatogramAnnotations)
                                                                       as PSetChromAnnotation;
                    plotControl.LinePreference = pSetChromAnnotation.LinePreferenceType;
                }
                else if (plotType == ItemType.Spectrum)
                {
                    PSetMSAnnotation pSetSpectrumAnnotation = appState.GetParameterSet(QualAppSettingsMethod.ParamKeySpectrumAnnotations)
                                                                         as PSetMSAnnotation;
                    plotControl.LinePreference = pSetSpectrumAnnotation.LinePreferenceType;
                    // Spectra show precursor symbols, plus isotope abundance symbols when
                    // showIsotopAbundance is true. CreatePlotImageFile passes its
                    // prediction-overlay flag for that argument.
                    List<string> symKey = new List<string>();
                    symKey.Add(PlotPreferences.KeyPlotSymbol_Precursors);
                    if (showIsotopAbundance)
                        symKey.Add(PlotPreferences.KeyPlotSymbol_IsotopeAbundance);
                    plotControl.SetVisibleSymbolKeys(symKey);
                }
                else if (plotGroup == ItemGroup.SpecSearchResults)
                {
                    PSetMSAnnotation pSetSpectrumAnnotation = appState.GetParameterSet(QualAppSettingsMethod.ParamKeySpectrumAnnotations)
                                                                         as PSetMSAnnotation;
                    plotControl.LinePreference = pSetSpectrumAnnotation.LinePreferenceType;
                }

                return plotControl;
            }
            return null;
        }

        protected void LimitHits(ref ComplexType c)
        {
            // Limit the number of hits.
            if (m_commonReportSettings.LimitIdentificationHits)
            {
                // Keeps only the first MaxIdentificationHits children when limiting is on. With a
                // maximum of 5 and 8 children, RemoveRange(5, 3) drops the last three; with 5 or
                // fewer children nothing changes.
                int max = (int)m_commonReportSettings.MaxIdentificationHits;
                int removeCount = c.Children.Count - max;
                
                // Remove the excess from the list.
                if (removeCount > 0)
                {
                    c.Children.RemoveRange(max, removeCount);
                }
            }
        }

        #endregion

        #region Protein methods

        protected void WriteProteinSampleInformation(IDataItem[] selectedAnalyses)
        {
            // Serial numbers advance only for analyses that have data access, so skipped items
            // leave no gap. If the second of three lacks data access, the others get 1 and 2.
            int sampleSerialNumber = 0;

            foreach (var analysis in selectedAnalyses)
            {
                var analysisObject = analysis.DataObj as IAnalysis;
                if (null != analysisObject)
                {
                    IDataAccess dataAccess = analysisObject.DataAccess;
                    if (null != dataAccess)
                    {
                        ++sampleSerialNumber;
                        XmlTextWriter.WriteStartElement("ProteinSampleInformationTable");

                        XmlTextWriter.WriteElementString("AnalysisFileName", analysisObject.Name);
                        XmlTextWriter.WriteElementString("ItemID", sampleSerialNumber.ToString(NumberFormatInfo.InvariantInfo));
                        XmlTextWriter.WriteElementString("AnalysisID", analysis.ItemID.ToString(NumberFormatInfo.InvariantInfo));

                        // Each WriteMatchInfo call writes one element named after its sample data
                        // prefix, or Description for Wa, holding the non-empty values joined by
                        // the given delimiter.
                        WriteMatchInfo(dataAccess, "Sequences", " || ");
                        WriteMatchInfo(dataAccess, "ModificationProfiles", string.Empty);
                        WriteMatchInfo(dataAccess, "Masses", ",");
                        WriteMatchInfo(dataAccess, "Protein", string.Empty);
                        WriteMatchInfo(dataAccess, "Wa", string.Empty, "Description");
                        
                        // Find method name
                        var matches = new List<string>();
                        GetMatchInfoForPrefix(dataAccess, "Comment", matches);

                        // Only the first Comment value is searched; without one, the comment is
                        // taken as empty.
                        var comment = matches.FirstOrDefault() ?? string.Empty;

                        // The method name is the text between the walkup marker and the next quote
                        // after it. In Run Walkup method: 'Std' done, the marker starts at index
                        // 4, the name at 20 and the closing quote at 23, so Substring(20, 3) gives
                        // Std. Without the marker or the closing quote, MethodName is empty.
                        var startIndex = comment.IndexOf(WalkupMethodNamePrefix, StringComparison.InvariantCulture);
                        var endIndex = startIndex > -1 ? comment.IndexOf(WalkupMethodNameSuffix, startIndex + WalkupMethodNamePrefix.Length, StringComparison.InvariantCulture) : -1;

                        var methodName = startIndex > -1 && endIndex > -1 ? comment.Substring(startIndex + WalkupMethodNamePrefix.Length, endIndex - startIndex - WalkupMethodNamePrefix.Length) : string.Empty;
                        XmlTextWriter.WriteElementString("MethodName", methodName);

                        XmlTextWriter.WriteEndElement();
                    }
                }
            }
        }

        protected void WriteMatchInfo(IDataAccess dataAccess, string prefix, string delimiter, string outputPrefix = null)
        {
            // Joins the non-empty values with the delimiter, so A, an empty value and B with a
            // comma give A,B. With no values the element is still written, empty.
            var stringList = new List<string>();
            GetMatchInfoForPrefix(dataAccess, prefix, stringList);

            var matchInfo = string.Empty;

            foreach (var s in stringList)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    if (matchInfo.Length > 0)
                    {
                        matchInfo += delimiter;
                    }

                    matchInfo += s;
                }
            }

            // The element name is outputPrefix when given, otherwise the prefix itself.
            var outPrefix = outputPrefix != null ? outputPrefix : prefix;

            XmlTextWriter.WriteElementString(outPrefix, matchInfo);
        }

        protected void GetMatchInfoForPrefix(IDataAccess dataAccess, string prefix, List<string> matchList)
        {
            // Reads the sample data group for the prefix and appends the DataValue column of every
            // row of its Table1 to matchList. A missing data set or table adds nothing. A table
            // without exactly five columns throws ArgumentOutOfRangeException.
            var dataSet = dataAccess.GetSampleData(prefix);

            if (null == dataSet)
            {
                return;
            }

            var table = dataSet.Tables["Table1"];
            if (null == table)
            {
                return;
            }

            if (table.Columns.Count != 5)
            {
                var message = string.Format("Worklist table for prefix {1} column count={0} (expecting 5)", table.Columns.Count, prefix);
                throw new ArgumentOutOfRangeException(message);
            }

            foreach (DataRow dataRow in table.Rows)
            {
                var dataValue = dataRow["DataValue"].ToString();
                matchList.Add(dataValue);
            }
        }
        #endregion
    }
    #endregion
}
