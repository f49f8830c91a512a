/*
 * Produces reports in two stages. First, an intermediate file (delimited text, mzData or XML,
 * chosen by destination) is written from selected analyses or data items. Then, for destinations
 * that need formatting, a report engine is started on a template through a delegate's asynchronous
 * call. GenerateReport clones the parameters and picks a style. GenerateStyledReport resolves the
 * path with GetReportPath, creates the writer and calls WriteIntermediateFiles, which queries
 * items through GetDataItemsFromApp and passes tables and plots to the writer. Fields shared with
 * the callback and the CancelIndicator property hold per-run state, and static helpers render
 * plots to image files and classify items.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Text;

using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.GUI.Plot;
using Agilent.MassSpectrometry.DataAnalysis.Utility;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
	/// <summary>
	/// Per-run state (writer, app state, blocking flag) lives in instance fields. Each
	/// GenerateStyledReport call overwrites them at its start, and OnReportAsyncCallback reads them
	/// later on a worker thread.
	/// </summary>
	public class ReportGenerator : IReportGenerator, IInterruptAlgorithm
	{
		/*----------- Private Members Variables --------------*/
		private static TraceSwitch ts = new TraceSwitch("ReportGenerator", "Trace for Report Generator");

		/// <summary>
		/// Appended directly to a folder path that ends with a separator, so the intermediate XML
		/// for template, printer and screen output lands inside the report folder.
		/// </summary>
		private const string m_XMLReportFilename = "Report.xml";
		/// <summary>
		/// Written by WritePlotWindowReportOptionsToXML into the folder of the intermediate report
		/// file, and only for the QuantitativeResults style.
		/// </summary>
		private const string m_ReportOptionsFilename = "Options.xml";
		/// <summary>
		/// Prefix for overlaid plot images, which are named prefix plus item number; e.g. item 2
		/// gives image2.bmp.
		/// </summary>
		private const string m_ImageFilename = "image";
		/// <summary>
		/// False: libgdiplus records no metafile, so plot images are bitmaps for every destination.
		/// </summary>
		private const bool m_MetafilesRecorded = false;

		/// <summary>
		/// The writer for the current run. It is kept in a field so the CancelIndicator setter can
		/// forward a new indicator to it mid-run, and so the finally blocks can dispose it after a
		/// failure.
		/// </summary>
		private IArcherReportWriter m_ReportWriter = null;
		/// <summary>
		/// Copied from the command parameters at the start of each run; OnReportAsyncCallback reads
		/// it to decide whether it must call EndInvoke itself.
		/// </summary>
		private bool m_UseBlockingCall;
		/// <summary>
		/// Set at the start of each run. GetReportPath needs it for the temporary report directory,
		/// and the error paths need its ThreadErrorReporter.
		/// </summary>
		private IAppState m_AppState;
		/// <summary>
		/// Read without a null check at the start of each run, so CancelIndicator must be assigned
		/// before any report is generated. It is checked again before the report engine is launched
		/// and in the finally blocks to remove partial output.
		/// </summary>
		private CancelIndicator m_cancelIndicator;

		/*----------- Constructor --------------*/

		public ReportGenerator()
		{
			// Only traces; no cancel indicator is created here, so one must be supplied through
			// CancelIndicator.
			Trace.WriteLineIf(ts.TraceInfo, "Constructor entered");
			Trace.WriteLineIf(ts.TraceInfo, "Constructor exit");
		}

		#region IReportGenerator Members

		/// <summary>
		/// GetReportStyle runs before any try block, so a NotImplementedException for unsupported
		/// contents reaches the caller unchanged.
		/// </summary>
		public void GenerateReport( IAppState appState, IPSetReportCommand reportCommandParams, IAnalysis[] selectedAnalyses )
		{
			// get style type
			ReportStyleType reportStyleType = GetReportStyle( appState, reportCommandParams );
			// The changes made below and in GetReportPath and WriteIntermediateFiles
			// (SpectralPeakLimit, UseDefaultFilename, DestinationPath, OverwriteExistingData,
			// SelectedContents, ResultsToInclude) land on the object Clone returns, not on the
			// caller's argument.
			reportCommandParams = (IPSetReportCommand)reportCommandParams.Clone();
			if ( reportStyleType == ReportStyleType.QuantitativeResults )
			{
				// Plot-style reports are limited to one spectral peak.
				reportCommandParams.SpectralPeakLimit = 1;
			}
			if ( reportCommandParams.SelectedDestination == ReportDestination.PDF ||
				 reportCommandParams.SelectedDestination == ReportDestination.HTML )
			{
				// PDF and HTML always use the destination as given. This keeps GetReportPath from
				// deriving a name next to the data file and from switching off
				// OverwriteExistingData.
				reportCommandParams.UseDefaultFilename = false;
			}

			// generate the report for each selected anaylsis
			if (reportCommandParams.UseDefaultFilename && selectedAnalyses.Length > 1)
			{
				// The single-element array is reused across iterations; GenerateStyledReport must not
				// keep a reference to it after returning.
				IAnalysis[] singleAnalysis = new IAnalysis[1];
				// With default filenames each analysis becomes its own report next to its own data
				// file, because GetReportPath builds the name from element 0 only; e.g. three
				// analyses give three reports.
				foreach (IAnalysis analysis in selectedAnalyses)
				{
					singleAnalysis[0] = analysis;
					GenerateStyledReport(appState, reportCommandParams, reportStyleType, singleAnalysis);
				}
			}
			else
			{
				// A single analysis, or an explicit filename, gives one report covering every
				// selected analysis.
				GenerateStyledReport(appState, reportCommandParams, reportStyleType, selectedAnalyses);
			}
		}

		/// <summary>
		/// Same preparation as the analysis overload, but without the per-analysis loop: one report
		/// is always produced, and its path comes from the analysis owning the first item.
		/// </summary>
		public void GenerateReport(IAppState appState, IPSetReportCommand reportCommandParams, IDataItem[] selectedDataItems)
		{
			// get style type
			ReportStyleType reportStyleType = GetReportStyle( appState, reportCommandParams );
			reportCommandParams = (IPSetReportCommand)reportCommandParams.Clone();
			if ( reportStyleType == ReportStyleType.QuantitativeResults )
			{
				reportCommandParams.SpectralPeakLimit = 1;
			}
			if ( reportCommandParams.SelectedDestination == ReportDestination.PDF ||
				reportCommandParams.SelectedDestination == ReportDestination.HTML )
			{
				reportCommandParams.UseDefaultFilename = false;
			}

			GenerateStyledReport(appState, reportCommandParams, reportStyleType, selectedDataItems);
		}

		#endregion

		/// <summary>
		/// Wraps the stage, message and percentage in ProgressEventArgs and raises ProgressEvent
		/// through EventHelper with this generator as sender. A run reports 0 at Begin, Middle
		/// values from 5 to 95, and 100 at End.
		/// </summary>
		internal void NotifyAlgorithmProgress(ProgressStage stage, string message, int intPctComplete)
		{
			ProgressEventArgs args = new ProgressEventArgs( stage, message, intPctComplete );
			EventHelper.FireEventSynchronously( ProgressEvent, new object[] { this, args });
		}

		/// <summary>
		/// Runs one report: cancel check, path resolution, writer creation, intermediate files,
		/// then the template engine for destinations that need it. Every exit passes through the
		/// finally block, including early returns on cancel and exceptions. That block reports 100
		/// percent, disposes a writer still in use and, after a cancel, deletes partial single-file
		/// output.
		/// </summary>
		private void GenerateStyledReport(IAppState appState, IPSetReportCommand reportCommandParams, ReportStyleType reportStyleType, IAnalysis[] selectedAnalyses)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GenerateReport entered");
			NotifyAlgorithmProgress(ProgressStage.Begin, Agilent.MassSpectrometry.Properties.Resources.Progress_Starting, 0);
			string reportPath = null;
			try
			{
				m_AppState = appState;
				bool raw = reportCommandParams.SelectedContents == ReportContents.RawData;
				m_ReportWriter = null;
				bool filesWritten = false;
				m_UseBlockingCall = reportCommandParams.UseBlockingCall;
				// check if report options selected if so write report options first that way it doesn't update itself all the time
				string templateFilename = reportCommandParams.SelectedTemplate;

				// Returning here leaves reportPath null, so the finally block deletes nothing.
				if (m_cancelIndicator.Cancel)
				{
					return;
				}

				// Create report format XML
				reportPath = GetReportPath(reportCommandParams, reportStyleType, selectedAnalyses);
				// The destination picks the writer. mzData and delimited text get their own
				// writers and treat reportPath as a file; every other destination gets the XML
				// writer, with raw == false as its third argument.
				if (ReportDestination.ResultsMzDataFile == reportCommandParams.SelectedDestination)
				{
					m_ReportWriter = new ReportMzDataWriter(reportPath, this);
				}
				else if (ReportDestination.File == reportCommandParams.SelectedDestination)
				{
					m_ReportWriter = new ReportTextWriter(reportPath);
				}
				else
				{
					if (reportCommandParams.SelectedDestination != ReportDestination.HTMLExcel ||
						reportStyleType == ReportStyleType.Results)
					{
						// Report.xml is appended except for HTMLExcel with a non-Results style,
						// where GetReportPath already returned a file path ending in .XML; e.g. a
						// folder out/ becomes out/Report.xml.
						reportPath = reportPath + m_XMLReportFilename;
					}
					m_ReportWriter = new ReportXMLWriter(reportPath, reportCommandParams.TableTitle, raw == false);
				}

				// Set before writing so a cancel during a long write reaches the writer itself.
				m_ReportWriter.CancelIndicator = m_cancelIndicator;

				// create xml report format file

				filesWritten = WriteIntermediateFiles(m_ReportWriter, reportPath, appState, reportCommandParams, selectedAnalyses);

				// Closed before the report engine runs, so the engine reads a file the writer no
				// longer holds; clearing the field keeps the finally block from disposing it a
				// second time.
				if (m_ReportWriter != null)
				{
					m_ReportWriter.Dispose();
					m_ReportWriter = null;
				}

				// False when no item number above zero was produced, e.g. TraceAssociations
				// contents or a table object of the wrong kind; the user then gets a
				// NoOutputCreated message instead of an empty report.
				if (!filesWritten)
				{
					throw new MSDAApplicationException(new UserMessage(0, string.Empty, ProgramModule.Report,
						ReportGeneratorMessages.NoOutputCreated));
				}

				NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_ReportEngine, 95);

				// A cancel raised while writing stops the run here, before the engine starts; the
				// finally block then removes partial File or HTMLExcel output.
				if (m_cancelIndicator.Cancel)
				{
					return;
				}

				// For these five destinations the run ends after the intermediate files; only the
				// others go through a template. The single | operators evaluate all five
				// comparisons but give the same result as ||.
				if (!((reportCommandParams.SelectedDestination == ReportDestination.HTMLExcel)
					| (reportCommandParams.SelectedDestination == ReportDestination.ResultsMzDataFile)
					| (reportCommandParams.SelectedDestination == ReportDestination.File)
					| (reportCommandParams.SelectedDestination == ReportDestination.Printer)
					| (reportCommandParams.SelectedDestination == ReportDestination.Screen)))
				{
					// The template comes from GetTemplateFilename by style and destination and
					// replaces the SelectedTemplate value read earlier.
					templateFilename = GetTemplateFilename(appState, reportStyleType, reportCommandParams.SelectedDestination);

					IPSetReportTemplateSelection reportTemplateSelection =
						appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection) as IPSetReportTemplateSelection;
					string report_template_folder_path = reportTemplateSelection.ReportTemplateFolderPath;
					// Ensures a trailing separator on the folder, which is handed to the engine as
					// an argument separate from the template name.
					if (!report_template_folder_path.EndsWith(Path.DirectorySeparatorChar.ToString()))
					{
						report_template_folder_path = report_template_folder_path + Path.DirectorySeparatorChar;
					}
					// A template missing from the available list raises FileNotFoundException.
					// Since that is an IOException, the catch below turns it into a
					// FileAccessFailed user message carrying the exception text.
					if (reportTemplateSelection.PSetAvailableReportTemplates.CheckReportTemplate(templateFilename))
					{
						bool bScreenReport = false;
						// bScreenReport is true for HTML or PDF unless all results were requested;
						// it goes to the engine in the cleanFiles position.
						if ((ReportDestination.HTML == reportCommandParams.SelectedDestination || reportCommandParams.SelectedDestination == ReportDestination.PDF) &&
							ReportContents.AllResults != reportCommandParams.SelectedContents)
						{
							bScreenReport = true;
						}

						// launch report
						BaseReportGenerator brg = new BaseReportGenerator( m_AppState, null, null );
						// CreateReport is started through the delegate's BeginInvoke, which runs
						// it on a thread-pool thread; OnReportAsyncCallback is called when it
						// finishes.
						reportDelegate rd = new reportDelegate(brg.ReportEngine.CreateReport);
						AsyncCallback onReportAsyncCallback = new AsyncCallback(OnReportAsyncCallback);
						IAsyncResult iar = rd.BeginInvoke(
							report_template_folder_path,
							templateFilename,
							reportPath,
							reportCommandParams.SelectedDestination,
							reportCommandParams.DestinationPath,
							reportCommandParams.Delimiter,
							bScreenReport,
							m_UseBlockingCall, onReportAsyncCallback, null);

						// In blocking mode this thread waits here, and EndInvoke rethrows any
						// exception from CreateReport into the catch below. Otherwise the method
						// returns while the engine still runs, and the callback collects the
						// result.
						if (m_UseBlockingCall)
						{
							rd.EndInvoke(iar);
						}
					}
					else
					{
						Trace.WriteLineIf(ts.TraceError, Agilent.MassSpectrometry.Properties.Resources.ReportGeneratorMessages_8);
						throw new FileNotFoundException(Agilent.MassSpectrometry.Properties.Resources.ReportGeneratorMessages_8, templateFilename);
					}
				}
			}
			catch (Exception err)
			{
				Trace.WriteLineIf(ts.TraceError, err.ToString());

				// Only file-system failures are rewrapped as a user message; everything else is
				// rethrown with its original stack by the bare throw.
				if (err is IOException || err is UnauthorizedAccessException)
				{
					UserMessage outMsg = new UserMessage(0, String.Empty, ProgramModule.Report,
				   		ReportGeneratorMessages.FileAccessFailedWithError_0, err.Message);
					throw new MSDAApplicationException(outMsg);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				// Listeners always see End at 100, even after a cancel or an exception.
				NotifyAlgorithmProgress(ProgressStage.End, Agilent.MassSpectrometry.Properties.Resources.Progress_Finishing, 100);

				// Non-null only when an exception occurred before the writer was closed above.
				if (null != m_ReportWriter)
				{
					m_ReportWriter.Dispose();
					m_ReportWriter = null;
				}
				if (null != m_cancelIndicator)
				{
					// Partial output is removed only after a cancel, and only for the two
					// single-file outputs: text File, and HTMLExcel with a non-Results style.
					// Folder outputs are left in place.
					if (m_cancelIndicator.Cancel && null != reportPath)
					{
						if (ReportDestination.File == reportCommandParams.SelectedDestination ||
							(ReportDestination.HTMLExcel == reportCommandParams.SelectedDestination && reportStyleType != ReportStyleType.Results))
						{
							if (File.Exists(reportPath))
							{
								File.Delete(reportPath);
							}
						}
					}
				}
				Trace.WriteLineIf(ts.TraceInfo, "GenerateReport exit");
			}
		}

		/// <summary>
		/// Data-item variant of the run above, with the same steps except that path and writer come
		/// from the analysis owning the first selected item. At least one item is required. If the
		/// owning data item does not hold an IAnalysis, nothing is written and the method returns
		/// without error.
		/// </summary>
		private void GenerateStyledReport(IAppState appState, IPSetReportCommand reportCommandParams, ReportStyleType reportStyleType, IDataItem[] selectedDataItems)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GenerateReport entered");
			NotifyAlgorithmProgress(ProgressStage.Begin, Agilent.MassSpectrometry.Properties.Resources.Progress_Starting, 0);
			string reportPath = null;
			try
			{
				m_AppState = appState;
				bool raw = reportCommandParams.SelectedContents == ReportContents.RawData;
				m_ReportWriter = null;
                bool filesWritten = false;
                m_UseBlockingCall = reportCommandParams.UseBlockingCall;
				// check if report options selected if so write report options first that way it doesn't update itself all the time
				string templateFilename = reportCommandParams.SelectedTemplate;

				if (m_cancelIndicator.Cancel)
				{
					return;
				}


				// Create report format XML
				IDataItem dataSourceItem = m_AppState.GetDataItem(selectedDataItems[0].DataSourceID);
				IAnalysis analysis = dataSourceItem.DataObj as IAnalysis;
				if (analysis != null)
				{
					List<IAnalysis> mainAnalysis = new List<IAnalysis>();
					mainAnalysis.Add(analysis);
					// Wrapped in a one-element array because GetReportPath reads only element 0.
					reportPath = GetReportPath(reportCommandParams, reportStyleType, mainAnalysis.ToArray());
					if (ReportDestination.ResultsMzDataFile == reportCommandParams.SelectedDestination)
					{
						m_ReportWriter = new ReportMzDataWriter(reportPath, this);
					}
					else if (ReportDestination.File == reportCommandParams.SelectedDestination)
					{
						m_ReportWriter = new ReportTextWriter(reportPath);
					}
					else
					{
						if (reportCommandParams.SelectedDestination != ReportDestination.HTMLExcel ||
							reportStyleType == ReportStyleType.Results)
						{
							reportPath = reportPath + m_XMLReportFilename;
						}
						m_ReportWriter = new ReportXMLWriter(reportPath, reportCommandParams.TableTitle, raw == false);
					}

					m_ReportWriter.CancelIndicator = m_cancelIndicator;

					// create xml report format file

					filesWritten = WriteIntermediateFiles(m_ReportWriter, reportPath, appState, reportCommandParams, selectedDataItems);

					if (m_ReportWriter != null)
					{
						m_ReportWriter.Dispose();
						m_ReportWriter = null;
					}

					if (!filesWritten)
					{
						throw new MSDAApplicationException(new UserMessage(0, string.Empty, ProgramModule.Report,
							ReportGeneratorMessages.NoOutputCreated));
					}

					NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_ReportEngine, 95);

					if (m_cancelIndicator.Cancel)
					{
						return;
					}

					if (!((reportCommandParams.SelectedDestination == ReportDestination.HTMLExcel)
						| (reportCommandParams.SelectedDestination == ReportDestination.ResultsMzDataFile)
						| (reportCommandParams.SelectedDestination == ReportDestination.File)
						| (reportCommandParams.SelectedDestination == ReportDestination.Printer)
						| (reportCommandParams.SelectedDestination == ReportDestination.Screen)))
					{
						templateFilename = GetTemplateFilename(appState, reportStyleType, reportCommandParams.SelectedDestination);

						IPSetReportTemplateSelection reportTemplateSelection =
							appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection) as IPSetReportTemplateSelection;
						string report_template_folder_path = reportTemplateSelection.ReportTemplateFolderPath;
						if (!report_template_folder_path.EndsWith(Path.DirectorySeparatorChar.ToString()))
						{
							report_template_folder_path = report_template_folder_path + Path.DirectorySeparatorChar;
						}
						if (reportTemplateSelection.PSetAvailableReportTemplates.CheckReportTemplate(templateFilename))
						{
							bool bScreenReport = false;
							if ((ReportDestination.HTML == reportCommandParams.SelectedDestination || reportCommandParams.SelectedDestination == ReportDestination.PDF) &&
								ReportContents.AllResults != reportCommandParams.SelectedContents)
							{
								bScreenReport = true;
							}

							// launch report
							BaseReportGenerator brg = new BaseReportGenerator( m_AppState, null, null );
							reportDelegate rd = new reportDelegate(brg.ReportEngine.CreateReport);
							AsyncCallback onReportAsyncCallback = new AsyncCallback(OnReportAsyncCallback);
							IAsyncResult iar = rd.BeginInvoke(
								report_template_folder_path,
								templateFilename,
								reportPath,
								reportCommandParams.SelectedDestination,
								reportCommandParams.DestinationPath,
								reportCommandParams.Delimiter,
								bScreenReport,
								m_UseBlockingCall, onReportAsyncCallback, null);

							if (m_UseBlockingCall)
							{
								rd.EndInvoke(iar);
							}
						}
						else
						{
							Trace.WriteLineIf(ts.TraceError, Agilent.MassSpectrometry.Properties.Resources.ReportGeneratorMessages_8);
							throw new FileNotFoundException(Agilent.MassSpectrometry.Properties.Resources.ReportGeneratorMessages_8, templateFilename);
						}
					}
				}
			}
			catch (Exception err)
			{
				Trace.WriteLineIf(ts.TraceError, err.ToString());

				if (err is IOException || err is UnauthorizedAccessException)
				{
					UserMessage outMsg = new UserMessage(0, String.Empty, ProgramModule.Report,
						ReportGeneratorMessages.FileAccessFailedWithError_0, err.Message);
					throw new MSDAApplicationException(outMsg);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				NotifyAlgorithmProgress(ProgressStage.End, Agilent.MassSpectrometry.Properties.Resources.Progress_Finishing, 100);

				if (null != m_ReportWriter)
				{
					m_ReportWriter.Dispose();
					m_ReportWriter = null;
				}
				if (null != m_cancelIndicator)
				{
					if (m_cancelIndicator.Cancel && null != reportPath)
					{
						if (ReportDestination.File == reportCommandParams.SelectedDestination ||
							(ReportDestination.HTMLExcel == reportCommandParams.SelectedDestination && reportStyleType != ReportStyleType.Results))
						{
							if (File.Exists(reportPath))
							{
								File.Delete(reportPath);
							}
						}
					}
				}
				Trace.WriteLineIf(ts.TraceInfo, "GenerateReport exit");
			}
		}

		/// <summary>
		/// Fills the writer according to SelectedContents and returns true once any item was
		/// written. Each writer call takes the running item number and returns the next one, so the
		/// number also counts output; 0 at the end means nothing was written and no summary is
		/// added. Progress moves from 5 to 70 percent.
		/// </summary>
		private bool WriteIntermediateFiles(IArcherReportWriter iReportWriter, string reportPath, IAppState appState, IPSetReportCommand reportCommandParams, IAnalysis[] selectedAnalyses)
		{
			Trace.WriteLineIf(ts.TraceInfo, "WriteIntermediateFiles entered");
			bool filesWritten = false;

			// Stays null in the entire-analysis, DaMethod, AcqMethod and TraceAssociations
			// branches, so SaveStyleOptions may receive null.
			IDataItem[] selectedNodes = null;

			// Recomputed from the possibly modified parameter set; the style must match what
			// GenerateStyledReport used for the path and writer choice.
			ReportStyleType reportStyleType = GetReportStyle(appState, reportCommandParams);

			// Now write out the entire file for each parameter selection
			NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 5);
			if (iReportWriter != null)
			{
				// Now write out the selected data items
				int itemNumber = 0;

				// Entire_Analysis takes precedence over SelectedContents and lets the writer dump
				// whole data files; the item number of 1 lets the summary and filesWritten follow.
				if (reportCommandParams.ResultsToInclude == ContentToInclude.Entire_Analysis)
				{
					iReportWriter.WriteEntireDataFile(appState, reportCommandParams, selectedAnalyses);
					itemNumber = 1; // force return value
				}
				else if (reportCommandParams.SelectedContents == ReportContents.AllResults)
				{
					double xMin = 0;
					double xMax = 0;
					// All results are written as six sections (sample info, compound table,
					// chromatograms, mass spectra, peak spectra, base peak chromatograms) by
					// switching SelectedContents before each query, since GetDataItemsFromApp
					// builds its query from it. At the end it is set back to AllResults, which
					// GenerateStyledReport later tests when choosing bScreenReport.
					ContentToInclude contentToIncludeOld = reportCommandParams.ResultsToInclude;
					Trace.WriteLineIf(ts.TraceInfo, "WriteIntermediateFiles writing all data items");

					reportCommandParams.SelectedContents = ReportContents.SampleInfo;
					selectedNodes = GetDataItemsFromApp(appState, reportCommandParams, selectedAnalyses);
					itemNumber = iReportWriter.WriteSampleInfo(reportCommandParams, selectedNodes, itemNumber, true);
                    // The sample-info count is discarded, so the compound table starts numbering
                    // at 0 again.
                    itemNumber = 0;

                    NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 10);
                    NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 15);

					reportCommandParams.SelectedContents = ReportContents.CompoundTable;
					selectedNodes = GetDataItemsFromApp(appState, reportCommandParams, selectedAnalyses);
                    itemNumber = iReportWriter.WriteCompoundTable(reportCommandParams, selectedNodes, itemNumber);
                    NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 20);

					reportCommandParams.SelectedContents = ReportContents.Chromatograms;
					selectedNodes = GetDataItemsFromApp(appState, reportCommandParams, selectedAnalyses);
					// ResultsToInclude is forced to All_Results only after the query, so the
					// caller's visibility filter still selects the items while the writer sees
					// All_Results; the old value is restored right after writing.
					reportCommandParams.ResultsToInclude = ContentToInclude.All_Results;
					// Each plot section gets one x range covering all its items, so its plots
					// share an axis; see GetXLimits.
					GetXLimits(selectedNodes, out xMin, out xMax);
					itemNumber = iReportWriter.WriteDataItems(appState, reportCommandParams, selectedNodes, itemNumber, reportPath, reportStyleType, xMin, xMax);
					reportCommandParams.ResultsToInclude = contentToIncludeOld;
                    NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 25);

					reportCommandParams.SelectedContents = ReportContents.MassSpectra;
					selectedNodes = GetDataItemsFromApp(appState, reportCommandParams, selectedAnalyses);
					reportCommandParams.ResultsToInclude = ContentToInclude.All_Results;
					GetXLimits(selectedNodes, out xMin, out xMax);
					itemNumber = iReportWriter.WriteDataItems(appState, reportCommandParams, selectedNodes, itemNumber, reportPath, reportStyleType, xMin, xMax);
					reportCommandParams.ResultsToInclude = contentToIncludeOld;

					reportCommandParams.SelectedContents = ReportContents.PeakSpectra;
					selectedNodes = GetDataItemsFromApp(appState, reportCommandParams, selectedAnalyses);
					reportCommandParams.ResultsToInclude = ContentToInclude.All_Results;
					GetXLimits(selectedNodes, out xMin, out xMax);
					itemNumber = iReportWriter.WriteDataItems(appState, reportCommandParams, selectedNodes, itemNumber, reportPath, reportStyleType, xMin, xMax);
					reportCommandParams.ResultsToInclude = contentToIncludeOld;

					reportCommandParams.SelectedContents = ReportContents.BasePeakChromatograms;
					selectedNodes = GetDataItemsFromApp(appState, reportCommandParams, selectedAnalyses);
					reportCommandParams.ResultsToInclude = ContentToInclude.All_Results;
					GetXLimits(selectedNodes, out xMin, out xMax);
					itemNumber = iReportWriter.WriteDataItems(appState, reportCommandParams, selectedNodes, itemNumber, reportPath, reportStyleType, xMin, xMax);
					reportCommandParams.ResultsToInclude = contentToIncludeOld;
					NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 30);

					reportCommandParams.SelectedContents = ReportContents.AllResults;
				}
				else
				{
					Trace.WriteLineIf(ts.TraceInfo, "WriteIntermediateFiles writing single data items");

					// Writes the current method object together with the acquisition-method items
					// and whether the method has unsaved changes.
					if (reportCommandParams.SelectedContents == ReportContents.DaMethod)
					{
						QualDAMethod daMethod = appState.CurrentDAMethod as QualDAMethod;
						DataItemQueryBuilder queryBuilder = new DataItemQueryBuilder();
						queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.Equals, ItemGroup.AcqMethod);
						IDataItem[] acqMethodDataItems = appState.QueryForDataItems(queryBuilder);
						bool damethodDirty = appState.IsCurrentDAMethodDirty();
						itemNumber = iReportWriter.WriteDAMethod(reportCommandParams, daMethod, acqMethodDataItems, damethodDirty, itemNumber);
					}
					else if (reportCommandParams.SelectedContents == ReportContents.AcqMethod)
					{
						// The acquisition method is copied as-is, so the writer is closed first;
						// the report file is then replaced by it. The writer is
						// nulled, so no summary is written below.
						iReportWriter.Dispose();
						iReportWriter = null;
						// Built from the first analysis only, joining its folder path and
						// AcqData/acqmethod.xml with literal backslashes.
						string acqMethodPath = selectedAnalyses[0].FilePath + "\\AcqData\\acqmethod.xml";
						// File.Copy without an overwrite flag fails when the target exists, so any
						// file at reportPath is deleted first; File.Delete does nothing if none is
						// there.
						File.Delete(reportPath);
						File.Copy(acqMethodPath, reportPath);
						// Counts the copied file as output so filesWritten becomes true.
						itemNumber = 1;
					}
					else if (reportCommandParams.SelectedContents != ReportContents.TraceAssociations)
					{
						// TraceAssociations skips this whole block, so it writes nothing and the
						// caller reports NoOutputCreated; every other content kind queries its
						// items first.
						selectedNodes = GetDataItemsFromApp(appState, reportCommandParams, selectedAnalyses);
						NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 20);

						if (reportCommandParams.SelectedContents == ReportContents.SampleInfo)
						{
							itemNumber = iReportWriter.WriteSampleInfo(reportCommandParams, selectedNodes, itemNumber, false);
						}
						else if (reportCommandParams.SelectedContents == ReportContents.MSActuals)
						{
							itemNumber = iReportWriter.WriteMSActuals(reportCommandParams, selectedNodes, itemNumber);
						}
						else if (reportCommandParams.SelectedContents == ReportContents.FormulaResultsNoAccurateMass)
						{
							// TableObject must be a data item whose object is IFXData or ICompound
							// with formula calculator results; in any other case nothing is
							// written and itemNumber stays unchanged.
							IDataItem dataItem = reportCommandParams.TableObject as IDataItem;
							IResultList resultList = null;
							if (null != dataItem)
							{
								object actualObject = dataItem.DataObj;
								if (actualObject is IFXData)
								{
									resultList = (actualObject as IFXData).ResultList;
								}
								else if (actualObject is ICompound)
								{
									resultList = (actualObject as ICompound).ResultList;
								}
							}
							IFormulaCalculatorResults result = null;
							if (null != resultList)
							{
								result = resultList.ResultOfType(typeof(IFormulaCalculatorResults)) as IFormulaCalculatorResults;
							}
							if (null != result)
							{
								itemNumber = iReportWriter.WriteFormulaTable(reportCommandParams, result, dataItem.DataSourceID, itemNumber);
							}
						}
						else if (reportCommandParams.SelectedContents == ReportContents.FormulaResults)
						{
							PsetStackAndResults<PSetStandaloneFormulaCalculator, FormulaCalculatorResults> result =
								reportCommandParams.TableObject as PsetStackAndResults<PSetStandaloneFormulaCalculator, FormulaCalculatorResults>;
							// Unlike the case above, a wrong TableObject type is an
							// ArgumentException rather than an empty report.
							if (result == null)
							{
								throw new System.ArgumentException("Expecting PsetStackAndResults<PSetStandaloneFormulaCalculator, FormulaCalculatorResults> for this table report in TableObject");
							}
							// Falls back to data source 1 when the query matched no items.
							Int32 dataSourceId = 1;
							if (selectedNodes != null && selectedNodes.Length > 0)
							{
								dataSourceId = selectedNodes[0].DataSourceID;
							}
							itemNumber = iReportWriter.WriteFormulaTable(reportCommandParams, result.Result as IFormulaCalculatorResults, dataSourceId, itemNumber);
						}
						else if (reportCommandParams.SelectedContents == ReportContents.MSMS)
						{
							// Built from the single spectrum in TableObject, not from the queried
							// items; a TableObject that is not an IDataItem puts null into the
							// array.
							IDataItem[] mainSpectrum = new IDataItem[1];
							mainSpectrum[0] = reportCommandParams.TableObject as IDataItem;
							itemNumber = iReportWriter.WriteFormulaMSMSDetailsTable(reportCommandParams, mainSpectrum, itemNumber);
						}
						else if (reportCommandParams.SelectedContents == ReportContents.MassResults)
						{
							PsetStackAndResults<PSetMassCalculator, MassCalculatorResults> result =
								reportCommandParams.TableObject as PsetStackAndResults<PSetMassCalculator, MassCalculatorResults>;
							// As for FormulaResults, a wrong TableObject type throws, and the data
							// source again falls back to 1.
							if (result == null)
							{
								throw new System.ArgumentException("Expecting PsetStackAndResults<PSetMassCalculator, MassCalculatorResults> for this table report in TableObject");
							}
							Int32 dataSourceId = 1;
							if (selectedNodes != null && selectedNodes.Length > 0)
							{
								dataSourceId = selectedNodes[0].DataSourceID;
							}
							itemNumber = iReportWriter.WriteMassTable(reportCommandParams, result, dataSourceId, itemNumber);
						}
						else
						{
							// Overlaid graphics are used only for plot-style reports with
							// ShowOverlayedSignals and a destination other than text, XLS,
							// HTMLExcel or mzData. Otherwise the compound table is followed by one
							// plot per item, all sharing the x range from GetXLimits.
							if (reportCommandParams.ShowOverlayedSignals && reportStyleType == ReportStyleType.QuantitativeResults &&
								reportCommandParams.SelectedDestination != ReportDestination.File &&
								reportCommandParams.SelectedDestination != ReportDestination.XLS &&
								reportCommandParams.SelectedDestination != ReportDestination.HTMLExcel &&
								reportCommandParams.SelectedDestination != ReportDestination.ResultsMzDataFile)
							{
								itemNumber = iReportWriter.WriteOverlaidGraphics(appState, reportCommandParams, selectedNodes, itemNumber, reportPath, reportStyleType);
							}
							else
							{
								itemNumber = iReportWriter.WriteCompoundTable(reportCommandParams, selectedNodes, itemNumber);
								double xMin = 0;
								double xMax = 0;
								GetXLimits(selectedNodes, out xMin, out xMax);

								itemNumber = iReportWriter.WriteDataItems(appState, reportCommandParams, selectedNodes, itemNumber, reportPath, reportStyleType, xMin, xMax);
							}
							NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 60);
						}
					}
				}

				// at the end write summary report metadata
				if (itemNumber > 0)
				{
					// The writer is null after an AcqMethod copy, so the summary is skipped while
					// filesWritten is still set. The summary receives the final item number as
					// both arguments.
					if (iReportWriter != null)
					{
						itemNumber = iReportWriter.WriteSummaryInfomation(itemNumber, itemNumber);
					}
					filesWritten = true;

					// save current options to XML - DO NOT CHANGE THIS
					if (!((reportCommandParams.SelectedDestination == ReportDestination.HTMLExcel)
						| (reportCommandParams.SelectedDestination == ReportDestination.ResultsMzDataFile)
						| (reportCommandParams.SelectedDestination == ReportDestination.File)
						| (reportCommandParams.SelectedDestination == ReportDestination.Printer)
						| (reportCommandParams.SelectedDestination == ReportDestination.Screen)))
					{
						// Options are saved only for the destinations that GenerateStyledReport
						// sends to the template engine. For AllResults, selectedNodes holds the
						// last section's items.
						SaveStyleOptions(appState, reportCommandParams, reportStyleType, reportPath, selectedNodes);
					}
				}
			}
			NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 70);
			Trace.WriteLineIf(ts.TraceInfo, "WriteIntermediateFiles exit");
			return filesWritten;
		}

		/// <summary>
		/// Data-item variant that writes only for Chromatograms or MassSpectra and uses the given
		/// items directly, without a query. Any other contents, or a null array, return false,
		/// which the caller turns into NoOutputCreated.
		/// </summary>
		private bool WriteIntermediateFiles(IArcherReportWriter iReportWriter, string reportPath, IAppState appState, IPSetReportCommand reportCommandParams, IDataItem[] selectedDataItems)
		{
			Trace.WriteLineIf(ts.TraceInfo, "WriteIntermediateFiles entered");
			bool filesWritten = false;

			// Recomputed from the parameters, giving the same style the caller used.
			ReportStyleType reportStyleType = GetReportStyle(appState, reportCommandParams);

			// Now write out the entire file for each parameter selection
			NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 5);
			if (iReportWriter != null)
			{
				// Now write out the selected data items
				int itemNumber = 0;

				Trace.WriteLineIf(ts.TraceInfo, "WriteIntermediateFiles writing single data items");
				NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 20);
				if (selectedDataItems != null)
				{
					if (reportCommandParams.SelectedContents == ReportContents.Chromatograms ||
						reportCommandParams.SelectedContents == ReportContents.MassSpectra)
					{
						if (reportCommandParams.ShowOverlayedSignals && reportStyleType == ReportStyleType.QuantitativeResults &&
							reportCommandParams.SelectedDestination != ReportDestination.File &&
							reportCommandParams.SelectedDestination != ReportDestination.XLS &&
							reportCommandParams.SelectedDestination != ReportDestination.HTMLExcel &&
							reportCommandParams.SelectedDestination != ReportDestination.ResultsMzDataFile)
						{
							itemNumber = iReportWriter.WriteOverlaidGraphics(appState, reportCommandParams, selectedDataItems, itemNumber, reportPath, reportStyleType);
						}
						else
						{
							itemNumber = iReportWriter.WriteCompoundTable(reportCommandParams, selectedDataItems, itemNumber);
							double xMin = 0;
							double xMax = 0;
							GetXLimits(selectedDataItems, out xMin, out xMax);

							itemNumber = iReportWriter.WriteDataItems(appState, reportCommandParams, selectedDataItems, itemNumber, reportPath, reportStyleType, xMin, xMax);
						}
						NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 60);
					}

					// at the end write summary report metadata
					if (itemNumber > 0)
					{
						if (iReportWriter != null)
						{
							itemNumber = iReportWriter.WriteSummaryInfomation(itemNumber, itemNumber);
						}
						filesWritten = true;

						// save current options to XML - DO NOT CHANGE THIS
						if (!((reportCommandParams.SelectedDestination == ReportDestination.HTMLExcel)
							| (reportCommandParams.SelectedDestination == ReportDestination.ResultsMzDataFile)
							| (reportCommandParams.SelectedDestination == ReportDestination.File)
							| (reportCommandParams.SelectedDestination == ReportDestination.Printer)
							| (reportCommandParams.SelectedDestination == ReportDestination.Screen)))
						{
							SaveStyleOptions(appState, reportCommandParams, reportStyleType, reportPath, selectedDataItems);
						}
					}
				}
			}
			NotifyAlgorithmProgress(ProgressStage.Middle, Agilent.MassSpectrometry.Properties.Resources.Progress_RetrievingData, 70);
			Trace.WriteLineIf(ts.TraceInfo, "WriteIntermediateFiles exit");
			return filesWritten;
		}
		#region Asynchronous report delegates

		/// <summary>
		/// Matches the engine's CreateReport so it can be started with BeginInvoke; the callback
		/// and a state object follow these eight arguments, and cleanFiles receives bScreenReport.
		/// </summary>
		public delegate bool reportDelegate(
			  string templatePath,
			  string macro,
			  string destfile,
			  ReportDestination dest,
			  String destinationPath,
			  String destinationParamerter,
			  bool cleanFiles,
			  bool useBlockingCall
		  );

		#endregion

		#region AsynchronousCalls

		/// <summary>
		/// Writes the exception to a log file, then reports a user message with the exception text
		/// and the log path through the thread error reporter of m_AppState, i.e. the app state of
		/// the run that set it last.
		/// </summary>
		public void OnReportError(Exception reportException)
		{
			string exceptionLogfile = DisplayUserMessage.WriteExceptionLog(reportException, "Excel thread exception");

			m_AppState.ThreadErrorReporter.ReportUserMessage(new UserMessage(
				0, String.Empty, ProgramModule.Report, ReportGeneratorMessages.ReportFormatingFailedWithError_0_Log_1, reportException.Message, exceptionLogfile));
		}

		/// <summary>
		/// Runs on the worker thread when CreateReport finishes. EndInvoke may be called only once
		/// per BeginInvoke, so it is called here only in non-blocking mode and only if it has not
		/// already been called; this is where a non-blocking run's exceptions surface.
		/// </summary>
		private void OnReportAsyncCallback(IAsyncResult asyncResult)
		{
			Trace.WriteLineIf(ts.TraceInfo, "OnReportAsyncCallback entered");
			try
			{
				// A delegate's BeginInvoke returns a remoting AsyncResult, whose AsyncDelegate
				// gives back the reportDelegate that was started.
				AsyncResult result = asyncResult as AsyncResult;

				if (result.EndInvokeCalled == false && m_UseBlockingCall == false)
				{
					reportDelegate rd = result.AsyncDelegate as reportDelegate;
					rd.EndInvoke(asyncResult);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ts.TraceError, e.Message);
				// No caller is waiting on this thread, so failures go to the thread error reporter
				// instead of being thrown.
				m_AppState.ThreadErrorReporter.ReportException(e);
			}
			finally
			{
				Trace.WriteLineIf(ts.TraceInfo, "OnReportAsyncCallback exit");
			}
		}

		#endregion

		/// <summary>
		/// Returns where the intermediate output goes, and may rewrite paramSet.DestinationPath and
		/// OverwriteExistingData. File-like destinations get a file path numbered away from
		/// existing items; all others get a folder that is numbered if needed and then created.
		/// With default filenames overwriting is switched off, so existing output is not deleted in
		/// that mode.
		/// </summary>
		private string GetReportPath(IPSetReportCommand paramSet, ReportStyleType reportStyleType, IAnalysis[] selectedAnalyses)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GetReportPath entered");
			if (paramSet.UseDefaultFilename)
			{
				paramSet.OverwriteExistingData = false;
			}

			string reportPath;
			bool bHasExtension = false;
			int pathExtention = 0;
			string filenameWithoutExt;
			string extension;
			string extensionName;
			if (paramSet.UseDefaultFilename)
			{
				extensionName = "";

				// Default names sit next to the analysis data: its folder plus the data file name
				// without extension; e.g. Data/run1.d gives Data/run1, then run1.CSV for
				// comma-delimited text, or run1 exported data where no extension applies.
				paramSet.DestinationPath = Path.GetDirectoryName(selectedAnalyses[0].FilePath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(selectedAnalyses[0].FilePath);

				switch (paramSet.SelectedDestination)
				{
					case ReportDestination.File:
						// A comma delimiter gives .CSV; any other delimiter gives .TXT.
						if (paramSet.Delimiter == ",")
						{
							extensionName = ".CSV";
						}
						else
						{
							extensionName = ".TXT";
						}
						break;
					case ReportDestination.ResultsMzDataFile:
						extensionName = ".MZDATA.XML";
						break;
					case ReportDestination.HTMLExcel:
						if (reportStyleType != ReportStyleType.Results)
						{
							extensionName = ".XML";
						}
						else
						{
							extensionName = "";
						}
						break;
					case ReportDestination.Screen:
						// ignore
						extensionName = "";
						break;
					case ReportDestination.Printer:
						// ignore
						extensionName = "";
						break;
					case ReportDestination.HTML:
						extensionName = "";
						break;
					case ReportDestination.PDF:
						extensionName = "";
						break;
					case ReportDestination.XLS:
						extensionName = ".XLS";
						break;
					case ReportDestination.HTM:
						extensionName = ".HTML";
						break;
					case ReportDestination.XPS:
						extensionName = ".PDF";
						break;
					default:
						extensionName = "";
						break;
				}

				if (extensionName == "")
				{
					paramSet.DestinationPath = paramSet.DestinationPath + " exported data";
				}
				else
				{
					paramSet.DestinationPath = paramSet.DestinationPath + extensionName;
				}
			}

			// get extension if any
			bHasExtension = false;
			pathExtention = 0;
			// Second pass: decides whether reportPath is a file (bHasExtension) or a folder,
			// whether or not a default name was built above.
			switch (paramSet.SelectedDestination)
			{
				case ReportDestination.File:
				case ReportDestination.ResultsMzDataFile:
					{
						bHasExtension = true;

						reportPath = paramSet.DestinationPath;
					}
					break;
				// HTMLExcel writes a single .XML file for non-Results styles but a folder of files
				// for Results.
				case ReportDestination.HTMLExcel:
					{
						if (reportStyleType != ReportStyleType.Results)
						{
							bHasExtension = true;

							reportPath = paramSet.DestinationPath;
						}
						else
						{
							bHasExtension = false;
							reportPath = paramSet.DestinationPath;
							if (reportPath.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
							{
								reportPath = reportPath + Path.DirectorySeparatorChar;
							}
						}
					}
					break;
				case ReportDestination.Printer:
				case ReportDestination.Screen:
					{
						// Printer and Screen write into the destination folder; the trailing
						// separator lets callers append Report.xml directly.
						reportPath = paramSet.DestinationPath;
						if (reportPath.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
						{
							reportPath = reportPath + Path.DirectorySeparatorChar;
						}
					}
					break;
				case ReportDestination.PDF:
				case ReportDestination.HTML:
					{
						// PDF and HTML build their intermediate files in a temporary directory,
						// while DestinationPath stays as given and goes to the engine separately.
						reportPath = BaseReportGenerator.GetTemporaryReportDirectoryPath(m_AppState);
					}
					break;
				default:
					// Everything else is a folder/directory output
					{
						// Remaining destinations such as XLS, HTM and XPS also use the temporary
						// directory. Here DestinationPath, the engine's final target, is cleared:
						// deleted when overwriting, otherwise numbered.
						reportPath = BaseReportGenerator.GetTemporaryReportDirectoryPath(m_AppState);

						// delete file or directory of the same name if overwrite checked
						if (true == paramSet.OverwriteExistingData)
						{
							if (Directory.Exists(paramSet.DestinationPath) == true)
							{
								Directory.Delete(paramSet.DestinationPath, true);
							}
							if (File.Exists(paramSet.DestinationPath) == true)
							{
								File.Delete(paramSet.DestinationPath);
							}
						}

						// add number to end of path if file or directory exist
						if (File.Exists(paramSet.DestinationPath) == true || Directory.Exists(paramSet.DestinationPath) == true)
						{
							// Numbering inserts .N before the extension, starting at 1; e.g. with
							// run1.XLS and run1.1.XLS present, the target becomes run1.2.XLS.
							filenameWithoutExt = Path.GetDirectoryName(paramSet.DestinationPath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(paramSet.DestinationPath);
							extension = Path.GetExtension(paramSet.DestinationPath);
							pathExtention = 0;
							do
							{
								pathExtention++;
							} while (File.Exists(filenameWithoutExt + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo) + extension) == true ||
							Directory.Exists(filenameWithoutExt + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo) + extension) == true);
							paramSet.DestinationPath = filenameWithoutExt + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo) + extension;
						}
					}
					break;
			}

			if (bHasExtension == true)
			{
				// ensure directory exist
				pathExtention = 0;
				// The name is split at the last extension only, so run1.MZDATA.XML splits into
				// run1.MZDATA and .XML and is numbered as run1.MZDATA.1.XML.
				filenameWithoutExt = Path.GetDirectoryName(reportPath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(reportPath);
				extension = Path.GetExtension(reportPath);
				// A folder named like the target file is deleted when overwriting; otherwise the
				// number rises until no folder with that numbered name exists.
				if (Directory.Exists(reportPath))
				{
					if (paramSet.OverwriteExistingData)
					{
						// delete the directory
						Directory.Delete(reportPath, true);
						pathExtention = 0;
					}
					else
					{
						do
						{
							pathExtention++;
						} while (Directory.Exists(filenameWithoutExt + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo)
							+ Path.DirectorySeparatorChar) == true);
					}
				}
				if (pathExtention > 0)
				{
					reportPath = filenameWithoutExt + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo) + extension;
				}

				// The file check continues from any number the folder check reached; e.g. an
				// existing run1.CSV with overwriting off and no clashing folder gives run1.1.CSV.
				if (File.Exists(reportPath))
				{
					if (paramSet.OverwriteExistingData)
					{
						File.Delete(reportPath);
						pathExtention = 0;
					}
					else
					{
						do
						{
							pathExtention++;
						} while (File.Exists(filenameWithoutExt + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo) + extension) == true);
					}
				}
				if (pathExtention > 0)
				{
					reportPath = filenameWithoutExt + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo) + extension;
				}
			}
			else
			{
				// ensure directory exist
				pathExtention = 0;
				// Folder outputs: an existing folder is removed when overwriting. Otherwise the
				// last character (the trailing separator) is dropped and .N inserted, e.g. out/
				// becomes out.1/ or, if that exists, out.2/.
				if (Directory.Exists(reportPath))
				{
					if (paramSet.OverwriteExistingData)
					{
						// delete the directory
						Directory.Delete(reportPath, true);

						pathExtention = 0;
					}
					else
					{
						do
						{
							pathExtention++;
						} while (Directory.Exists(reportPath.Substring(0, reportPath.Length - 1) + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo) + Path.DirectorySeparatorChar) == true);

						reportPath = reportPath.Substring(0, reportPath.Length - 1) + '.' + pathExtention.ToString(NumberFormatInfo.InvariantInfo) + Path.DirectorySeparatorChar;
					}
				}
				// Creates the folder and any missing parents in every non-file case;
				// Directory.CreateDirectory does nothing when it already exists.
				Directory.CreateDirectory(reportPath);
			}
			Trace.WriteLineIf(ts.TraceInfo, "GetReportPath exit");
			return reportPath;
		}

		/// <summary>
		/// Maps the report style to a template name held in the template-selection parameter set.
		/// Plot-style reports use the raw-data template for XLS and the plot-window template
		/// otherwise; Results and any unlisted style use the analysis template. The hard cast
		/// throws InvalidCastException if the set has another type.
		/// </summary>
		private string GetTemplateFilename(IAppState appState, ReportStyleType reportStyleType, ReportDestination reportDestination)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GetTemplateFilename entered");
			PSetReportTemplateSelection reportTemplateSelection =
				(PSetReportTemplateSelection)appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection);

			string filename;
			switch (reportStyleType)
			{
				case ReportStyleType.QualitativeResults:
					filename = reportTemplateSelection.TableWindowReportTemplate;
					break;
				case ReportStyleType.QuantitativeResults:
					if (reportDestination == ReportDestination.XLS)
					{
						filename = reportTemplateSelection.RawDataReportTemplate;
					}
					else
					{
						filename = reportTemplateSelection.PlotWindowReportTemplate;
					}
					break;
				case ReportStyleType.AcqMethod:
					filename = reportTemplateSelection.AcqMethodReportTemplate;
					break;
				case ReportStyleType.DAMethod:
					filename = reportTemplateSelection.DAMethodReportTemplate;
					break;
				case ReportStyleType.MSTune:
					filename = reportTemplateSelection.MSTuneReportTemplate;
					break;
				case ReportStyleType.Results:
				default:
                    filename = reportTemplateSelection.AnalysisReportTemplate;
                    break;
			}
			Trace.WriteLineIf(ts.TraceInfo, "GetTemplateFilename exit");
			return filename;
		}

		/// <summary>
		/// Only QuantitativeResults saves anything, writing the plot options file next to
		/// reportPath; every other style, including unlisted ones reaching default, leaves the
		/// folder unchanged.
		/// </summary>
		private void SaveStyleOptions(IAppState appState, IPSetReportCommand paramSet, ReportStyleType reportStyleType, string reportPath, IDataItem[] selectedNodes)
		{
			Trace.WriteLineIf(ts.TraceInfo, "SaveStyleOptions entered");
			PSetReportTemplateSelection reportTemplateSelection =
				(PSetReportTemplateSelection)appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection);

			switch (reportStyleType)
			{
				case ReportStyleType.QuantitativeResults:
                    WritePlotWindowReportOptionsToXML(appState, reportPath);
                    break;
				case ReportStyleType.Results:
				case ReportStyleType.QualitativeResults:
				default:
                    break;
                case ReportStyleType.AcqMethod:
                    break;
                case ReportStyleType.DAMethod:
                    break;
                case ReportStyleType.MSTune:
                    break;
                case ReportStyleType.ChromatogramResultsReport:
                    break;
			}
			Trace.WriteLineIf(ts.TraceInfo, "SaveStyleOptions exit");
		}

		/// <summary>
		/// Writes Options.xml in UTF-16 into the directory of reportPath, so out/Report.xml gives
		/// out/Options.xml. Root ReportOptions holds the parameter set's own XML followed by
		/// ReportOptionsTest, which has one element per parameter named by its usage key and
		/// holding its value string.
		/// </summary>
		private static void WritePlotWindowReportOptionsToXML(IAppState appState, string reportPath)
		{
			IPSetPlotWindowReportOptions parameterSet = appState.GetParameterSet(QualAppSettingsMethod.ParamKeyPlotReportOptions) as IPSetPlotWindowReportOptions;

			XmlTextWriter writer = null;
			writer = new XmlTextWriter(Path.GetDirectoryName(reportPath) + Path.DirectorySeparatorChar + m_ReportOptionsFilename, System.Text.Encoding.Unicode);
			writer.Formatting = Formatting.Indented;
			writer.Indentation = 3;
			writer.WriteStartDocument();
			writer.WriteStartElement("ReportOptions");

			parameterSet.WriteXml(writer);

			writer.WriteStartElement("ReportOptionsTest");
			foreach (Parameter param in parameterSet)
			{
				writer.WriteElementString(param.UsageKey, param.ValueString);
			}
			writer.WriteEndElement();
			writer.WriteEndElement(); // Element parameterSet.XmlElementName
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// Always two columns, Index 1 and 2, with XPaths made by appending DisplayName and
		/// DisplayValue to xpathPrefix; e.g. prefix Sample/ gives Sample/DisplayName.
		/// </summary>
		private static void WriteSampleTableColumnOrder(IPSetReportCommand paramSet, XmlTextWriter xmlTextWriter, string tableName, string xpathPrefix)
		{
			// add sample info formattting so it matches the Compounds Table formatting
			xmlTextWriter.WriteStartElement("TableColumns");
			xmlTextWriter.WriteElementString("TableName", tableName);
			xmlTextWriter.WriteElementString("Count", "2");

			xmlTextWriter.WriteStartElement("Column");
			xmlTextWriter.WriteAttributeString("Index", "1");
			xmlTextWriter.WriteElementString("XPath", xpathPrefix + "DisplayName");
			xmlTextWriter.WriteEndElement();

			xmlTextWriter.WriteStartElement("Column");
			xmlTextWriter.WriteAttributeString("Index", "2");
			xmlTextWriter.WriteElementString("XPath", xpathPrefix + "DisplayValue");
			xmlTextWriter.WriteEndElement();			

			// End collection
			xmlTextWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes column order and sort order for a table, and writes nothing unless
		/// OnlyVisibleColumns is set. Null column entries are skipped while Index stays consecutive
		/// from 1, and spaces become underscores; e.g. prefix T/ with Area Sum gives T/Area_Sum.
		/// TableSorting is written only when both sort arrays are non-empty and equal in length.
		/// </summary>
		private static void WriteTableColumnOrder(IPSetReportCommand paramSet, XmlTextWriter xmlTextWriter, string tableName, string xpathPrefix,
			string[] columnOrder, string[] sortingColumnNames, string[] sortingOrder)
		{
			if (paramSet.OnlyVisibleColumns)
			{
				string xpath = null;
				string format = null;

				if (columnOrder != null && columnOrder.Length > 0)
				{
					xmlTextWriter.WriteStartElement("TableColumns");
					xmlTextWriter.WriteElementString("TableName", tableName);
					xpath = null;
					format = null;
					int columnIndex = 0;
					xmlTextWriter.WriteElementString("Count", columnOrder.Length.ToString(NumberFormatInfo.InvariantInfo));
					for (int i = 0; i < columnOrder.Length; i++)
					{
						if (columnOrder[i] != null)
						{
							xpath = xpathPrefix + columnOrder[i];
							xpath = xpath.Replace(' ', '_');
							xmlTextWriter.WriteStartElement("Column");
							columnIndex++;
							xmlTextWriter.WriteAttributeString("Index", columnIndex.ToString(NumberFormatInfo.InvariantInfo));
							xmlTextWriter.WriteElementString("XPath", xpath);
							if (format != null)
							{
								xmlTextWriter.WriteElementString("Format", format);
							}
							xmlTextWriter.WriteEndElement(); // Column element
						}
					}
					xmlTextWriter.WriteEndElement(); // TableColumns element
				}

				if (sortingColumnNames != null && sortingOrder != null && sortingColumnNames.Length > 0 && sortingColumnNames.Length == sortingOrder.Length)
				{
					xmlTextWriter.WriteStartElement("TableSorting");
					xmlTextWriter.WriteElementString("TableName", tableName);
					xmlTextWriter.WriteElementString("Count", sortingColumnNames.Length.ToString(NumberFormatInfo.InvariantInfo));
					xpath = null;
					for (int i = 0; i < sortingColumnNames.Length; i++)
					{
						xpath = xpathPrefix + sortingColumnNames[i].ToString();
						xmlTextWriter.WriteStartElement("Sort");
						int index = i + 1;
						xmlTextWriter.WriteAttributeString("Index", index.ToString(NumberFormatInfo.InvariantInfo));
						xmlTextWriter.WriteElementString("Column", xpath);
						xmlTextWriter.WriteElementString("Order", sortingOrder[i].ToString());
						xmlTextWriter.WriteEndElement(); // Sort element
					}
					xmlTextWriter.WriteEndElement(); // TableSorting element
				}
			}
		}

		/// <summary>
		/// Maps the requested contents to a report style, which later drives the template choice,
		/// the plot options file and overlay eligibility. Table-like contents give
		/// QualitativeResults, plot contents QuantitativeResults, the methods and trace
		/// associations their own styles, and AllResults gives Results; any other value throws
		/// NotImplementedException naming it.
		/// </summary>
		private ReportStyleType GetReportStyle(IAppState appState, IPSetReportCommand paramSet)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GetReportStyle entered");

			ReportStyleType reportStyleType = ReportStyleType.Results;
			switch( paramSet.SelectedContents )
			{
				case ReportContents.MSActuals:
					reportStyleType = ReportStyleType.QualitativeResults;
					break;
				case ReportContents.ChromatogramPeaks:
				case ReportContents.SpectrumPeaks:
				case ReportContents.CompoundTable:
				case ReportContents.FormulaResultsNoAccurateMass:
				case ReportContents.MSMS:
				case ReportContents.FormulaResults:
				case ReportContents.MassResults:
					reportStyleType = ReportStyleType.QualitativeResults;
					break;
				case ReportContents.Chromatograms:
					reportStyleType = ReportStyleType.QuantitativeResults;
					break;
				case ReportContents.MassSpectra:
				case ReportContents.ExtractedSpectra:
				case ReportContents.BasePeakChromatograms:
				case ReportContents.PeakSpectra:
				case ReportContents.RawData:
					reportStyleType = ReportStyleType.QuantitativeResults;
					break;
				case ReportContents.SampleInfo:
					reportStyleType = ReportStyleType.QualitativeResults;
					break;
				case ReportContents.DaMethod:
					reportStyleType = ReportStyleType.DAMethod;
					break;
				case ReportContents.AcqMethod:
					reportStyleType = ReportStyleType.AcqMethod;
					break;
				case ReportContents.TraceAssociations:
					reportStyleType = ReportStyleType.MSTune;
					break;
				case ReportContents.AllResults:
					reportStyleType = ReportStyleType.Results;
					break;
				default:
					throw new NotImplementedException(paramSet.SelectedContents.ToString());
			}
			Trace.WriteLineIf(ts.TraceInfo, "GetReportStyle exit");
			return reportStyleType;
		}

		/// <summary>
		/// Builds a query from SelectedContents and the visible-only filter, keeps items belonging
		/// to one of the analyses, and sorts them with DataItemComparer. With no analyses or no
		/// query hits, the unfiltered result is returned; a filter matching nothing returns an
		/// empty array. Each item-analysis pair costs one further query in IsDataItemInAnalysis.
		/// </summary>
		private IDataItem[] GetDataItemsFromApp(IAppState appState, IPSetReportCommand paramSet, IAnalysis[] selectedAnalyses)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GetDataItemsFromApp entered");

			DataItemQueryBuilder queryBuilder = new DataItemQueryBuilder();	
			switch( paramSet.SelectedContents )
			{
				// These three select by the data source ID stored in the parameters rather than by
				// item type.
				case ReportContents.MSActuals:
					queryBuilder.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.Equals,
						paramSet.DataItemID);
					break;
				case ReportContents.ChromatogramPeaks:
					queryBuilder.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.Equals,
						paramSet.DataItemID);
					break;
				case ReportContents.SpectrumPeaks:
					queryBuilder.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.Equals,
						paramSet.DataItemID);
					break;
				case ReportContents.CompoundTable:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.Equals, ItemGroup.Compounds);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.Compound);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.Chromatograms:
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.Chromatogram);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.RawData:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.NotEqualTo, ItemGroup.MzExtracted);
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.NotEqualTo, SpecType.Peaks);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.TotalSpecTrace);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}					
					break;
				case ReportContents.MassSpectra:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.NotEqualTo, ItemGroup.MzExtracted);
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.NotEqualTo, SpecType.Peaks);
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.NotEqualTo, SpecType.FormulaAnnotation);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.TotalSpecTrace);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.ExtractedSpectra:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.Equals, ItemGroup.MzExtracted);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.TotalSpecTrace);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.BasePeakChromatograms:
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Equals, SpecType.FormulaAnnotation);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.PeakSpectra:
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Equals, SpecType.Peaks);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.FormulaResultsNoAccurateMass:
				case ReportContents.MSMS:
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.TotalSpecTrace);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.SampleInfo:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.Equals, ItemGroup.DataFiles);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.File);
					break;
				default:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.Equals, ItemGroup.Chromatograms);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.Chromatogram);
					break;
			}
			
			IDataItem[] dataItems = appState.QueryForDataItems(queryBuilder);
			if (selectedAnalyses != null && selectedAnalyses.GetLength(0) > 0 && dataItems.GetLength(0) > 0)
			{
				List<IDataItem> filteredDataItems = new List<IDataItem>();
				// Items are collected analysis by analysis, so an analysis listed twice adds its
				// items twice.
				foreach (IAnalysis analysis in selectedAnalyses)
				{
					foreach(IDataItem dataItem in dataItems)
					{
						if (IsDataItemInAnalysis(appState, dataItem, analysis))
						{
							filteredDataItems.Add(dataItem);
						}
					}
				}
				dataItems = new IDataItem[filteredDataItems.Count];
				for (int i = 0; i < filteredDataItems.Count; i++)
				{
					dataItems[i] = filteredDataItems[i];
				}
			}

			DataItemComparer comparer = new DataItemComparer();
			// Array.Sort is not stable, so items the comparer reports as NoOrder may end up in any
			// relative order.
			Array.Sort(dataItems, comparer);
			Trace.WriteLineIf(ts.TraceInfo, "GetDataItemsFromApp exit");
			return dataItems;
		}

		/// <summary>
		/// Uses the same per-contents queries as the analysis overload, for fewer content kinds. It
		/// keeps only items that are the very same instances as the selected ones, compared by
		/// reference, and then sorts them.
		/// </summary>
		private IDataItem[] GetDataItemsFromApp(IAppState appState, IPSetReportCommand paramSet, IDataItem[] selectedDataItems)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GetDataItemsFromApp entered");
            DataItemQueryBuilder queryBuilder = new DataItemQueryBuilder();
			switch (paramSet.SelectedContents)
			{
				case ReportContents.Chromatograms:
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.Chromatogram);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.MassSpectra:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.NotEqualTo, ItemGroup.MzExtracted);
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.NotEqualTo, SpecType.Peaks);
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.NotEqualTo, SpecType.FormulaAnnotation);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.TotalSpecTrace);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.ExtractedSpectra:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.Equals, ItemGroup.MzExtracted);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.TotalSpecTrace);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.BasePeakChromatograms:
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Equals, SpecType.FormulaAnnotation);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				case ReportContents.PeakSpectra:
					queryBuilder.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Equals, SpecType.Peaks);
					if (paramSet.ResultsToInclude == ContentToInclude.Visible_Results)
					{
						queryBuilder.AddCondition(DataItemXMLAttrs.Visible, CompareOptions.Equals, true);
					}
					break;
				default:
					queryBuilder.AddCondition(DataItemXMLAttrs.Group, CompareOptions.Equals, ItemGroup.Chromatograms);
					queryBuilder.AddCondition(DataItemXMLAttrs.Type, CompareOptions.Equals, ItemType.Chromatogram);
					break;
			}

			IDataItem[] dataItems = appState.QueryForDataItems(queryBuilder);
			if (selectedDataItems != null && selectedDataItems.GetLength(0) > 0 && dataItems.GetLength(0) > 0)
			{
				List<IDataItem> filteredDataItems = new List<IDataItem>();
				foreach (IDataItem selectedDataItem in selectedDataItems)
				{
					foreach (IDataItem dataItem in dataItems)
					{
						if (ReferenceEquals(dataItem,selectedDataItem))
						{
							filteredDataItems.Add(dataItem);
						}
					}
				}
				dataItems = filteredDataItems.ToArray();
			}

			DataItemComparer comparer = new DataItemComparer();
			Array.Sort(dataItems, comparer);
			Trace.WriteLineIf(ts.TraceInfo, "GetDataItemsFromApp exit");
			return dataItems;


		}

		/// <summary>
		/// Queries the items sharing the data item's DataSourceID and treats the first one returned
		/// as the data source. The item belongs to the analysis when that source's object is the
		/// same instance, since == on interface types compares references. The query must return at
		/// least one item, as parent[0] is read unconditionally.
		/// </summary>
		private bool IsDataItemInAnalysis(IAppState appState, IDataItem dataItem, IAnalysis analysis)
		{
			Trace.WriteLineIf(ts.TraceInfo, "IsDataItemInAnalysis entered");
			bool inAnalysis = false;

			DataItemQueryBuilder queryBuilder = new DataItemQueryBuilder();
			queryBuilder.ClearConditions();
			queryBuilder.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.Equals, dataItem.DataSourceID);
			IDataItem[] parent = appState.QueryForDataItems(queryBuilder);
			IAnalysis dataAnalysis = parent[0].DataObj as IAnalysis;
			if(analysis == dataAnalysis)
			{
				inAnalysis = true;
			}

			Trace.WriteLineIf(ts.TraceInfo, "IsDataItemInAnalysis exit");
			return inAnalysis;
		}

		/// <summary>
		/// Finds the parent by querying for the item's ParentID and returns its CompoundNumber when
		/// it holds an ICompound, else -1; the query must return at least one item.
		/// </summary>
		public static int GetDataItemCompoundID(IAppState appState, IDataItem dataItem)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GetDataItemCompoundID entered");
			int compoundID = -1;

			DataItemQueryBuilder queryBuilder = new DataItemQueryBuilder();
			queryBuilder.ClearConditions();
			queryBuilder.AddCondition(DataItemXMLAttrs.Id, CompareOptions.Equals, dataItem.ParentID);
			IDataItem[] parent = appState.QueryForDataItems(queryBuilder);
			ICompound dataCmpd = parent[0].DataObj as ICompound;
			if(dataCmpd != null)
			{
				compoundID = dataCmpd.CompoundNumber;
			}

			Trace.WriteLineIf(ts.TraceInfo, "GetDataItemCompoundID exit");
			return compoundID;
		}

		/// <summary>
		/// Returns Compound when the parent compound number is above 0, so a compound numbered 0
		/// falls through to the next tests. Otherwise it returns MSD or LC from the chromatogram or
		/// spectrum type, with a chromatogram taking precedence; other chromatograms give
		/// Instrument Parameter, and Unknown remains when neither object is present.
		/// </summary>
		public static string GetDataItemType(IAppState appState, IDataItem dataItem)
		{
			Trace.WriteLineIf(ts.TraceInfo, "GetDataItemType entered");
			String dataType = "Unknown";

			if (GetDataItemCompoundID(appState, dataItem) > 0)
			{
				dataType = "Compound";
			}
			else
			{
				// if data returned as a chromatogram
				IChromatogram dataChrom = dataItem.DataObj as IChromatogram;
				ISpectrum dataSpec = dataItem.InnerDataObject as ISpectrum;
				if(dataChrom != null || dataSpec != null)
				{
					if(dataChrom != null)
					{
						if(dataChrom.Description.ChromType == ChromType.MassSpectrometer || dataChrom.Description.ChromType == ChromType.MassSpectrometer_Custom ||
							dataChrom.Description.ChromType == ChromType.MassSpectrometer_SIM || dataChrom.Description.ChromType == ChromType.MassSpectrometer_SIM_Custom ||
							dataChrom.Description.ChromType == ChromType.MassSpectrometer_MRM || dataChrom.Description.ChromType == ChromType.MassSpectrometer_MRM_Custom ||
							dataChrom.Description.ChromType == ChromType.MassSpectrometer_MFE || dataChrom.Description.ChromType == ChromType.MassSpectrometer_MFE_Custom)
						{
							dataType = "MSD";
						}
						else if(dataChrom.Description.ChromType == ChromType.DAD_TIC || 
							dataChrom.Description.ChromType == ChromType.DAD_WVL ||  
							dataChrom.Description.ChromType == ChromType.FLC || 
							dataChrom.Description.ChromType == ChromType.ELSD)
						{
							dataType = "LC";
						}
						else // it's an instrument parameter
						{
							dataType = "Instrument Parameter";
						}
					}
					else if(dataSpec != null)
					{
						if(dataSpec.Description.SpecType == SpecType.Profiled ||
							dataSpec.Description.SpecType == SpecType.TotalSpec ||
							dataSpec.Description.SpecType == SpecType.FormulaAnnotation)
						{
							dataType = "MSD";
						}
						else
						{
							dataType = "LC";
						}
					}
				}
			}

			Trace.WriteLineIf(ts.TraceInfo, "GetDataItemType exit");
			return dataType;
		}

		/// <summary>
		/// Adapts IDataItem.Order for Array.Sort: After gives 1, Before gives -1, and NoOrder or
		/// anything else gives 0.
		/// </summary>
		public class DataItemComparer : System.Collections.Generic.IComparer<IDataItem>
		{
			#region IComparer Members
			public int Compare(IDataItem dataItem1, IDataItem dataItem2)
			{
				int iReturn = 0;

				ItemOrder itemOrder = dataItem1.Order(dataItem2);
				switch (itemOrder)
				{
					case ItemOrder.After:
						iReturn = 1;
						break;
					case ItemOrder.Before:
						iReturn = -1;
						break;
					case ItemOrder.NoOrder:
					default:
						iReturn = 0;
						break;
				}
				return iReturn;
			}
			#endregion
		}

		#region Create Images

		/// <summary>
		/// Delegates matching plot-control methods; the graphic methods call through them wherever
		/// InvokeRequired is true.
		/// </summary>
		public delegate void addItemDelegate(IDataItem iDataItem, bool initiatedHere);
		public delegate void deleteItemDelegate(IDataItem iDataItem);
		public delegate void unselectAllPanesDelegate();
		public delegate void drawToDelegate(System.Drawing.Graphics g, int left, int top, int width, int height);
		public delegate void changeZoomRangeDelegate(bool xRange, IDataItem dataItem);

		/// <summary>
		/// Records pane 0,0 of the painted plot into an EMF file at a fixed path. The paint device
		/// context only serves as the metafile's reference device and is released before drawing,
		/// because a Graphics cannot draw while its HDC is held.
		/// </summary>
		private void OnPlotPaint(object sender, PaintEventArgs e)
		{
			UIUpdateDisplayPlotControlBase plot = sender as UIUpdateDisplayPlotControlBase;

			if (null != plot)
			{
				IntPtr hdc = e.Graphics.GetHdc();
				using (FileStream fs = new FileStream(@"C:\temp\test.emf", FileMode.Create, FileAccess.Write))
				{
					Metafile m = null;
					try
					{
						m = new Metafile(fs, hdc, new Rectangle(0, 0, plot.Panes[0, 0].Width, plot.Panes[0, 0].Height), MetafileFrameUnit.Pixel);
					}
					finally
					{
						e.Graphics.ReleaseHdc(hdc);
					}

					using (Graphics g = Graphics.FromImage(m))
					{
						plot.Panes[0, 0].DrawTo(g, 0, 0, plot.Panes[0, 0].Width, plot.Panes[0, 0].Height);
					}
					fs.Flush();
					fs.Close();
				}
			}
		}
		/// <summary>
		/// The setter also forwards the indicator to a writer currently in use, so a cancel
		/// requested mid-write reaches it.
		/// </summary>
		public Agilent.MassSpectrometry.DataAnalysis.CancelIndicator CancelIndicator
		{
			get { return m_cancelIndicator; }
			set
			{
				m_cancelIndicator = value;
				if (null != m_ReportWriter)
				{
					m_ReportWriter.CancelIndicator = m_cancelIndicator;
				}
			}
		}

		/// <summary>
		/// Merges all items' zoom ranges (visual) and measured limits (actual) into one x range,
		/// taking the smallest start and largest end, with 0 meaning not yet set. The visual range
		/// replaces a side only where it reaches further, and a visual minimum counts only when
		/// above 0. E.g. zoom 2–5 and 3–8 with measured 0.5–10 and 1–12 gives 0.5–12, and a single
		/// zoom of 0.2–20 gives 0.2–20. An empty array gives 0–0.
		/// </summary>
		private static void GetXLimits(IDataItem[] dataItems, out double xMin, out double xMax)
		{
			double visualMinX = 0;
			double visualMaxX = 0;
			double actualMinX = 0;
			double actualMaxX = 0;
			foreach (IDataItem dataItem in dataItems)
			{
				IPlotPreferences plotPref = dataItem.DisplayPreferences as IPlotPreferences;
				if (null != plotPref && null != plotPref.XZoomRange)
				{
					if (!plotPref.XZoomRange.IsEmpty())
					{
						if (plotPref.XZoomRange.Start < visualMinX || visualMinX == 0)
						{
							visualMinX = plotPref.XZoomRange.Start;
						}
						if (plotPref.XZoomRange.End > visualMaxX || visualMaxX == 0)
						{
							visualMaxX = plotPref.XZoomRange.End;
						}
					}
				}
				IFXData dataObj = dataItem.DataObj as IFXData;
				if (null != dataObj && null != dataObj.Limits)
				{
					if (dataObj.Limits.MeasuredXMin < actualMinX || actualMinX == 0)
					{
						actualMinX = dataObj.Limits.MeasuredXMin;
					}
					if (dataObj.Limits.MeasuredXMax > actualMaxX || actualMaxX == 0)
					{
						actualMaxX = dataObj.Limits.MeasuredXMax;
					}
				}
			}

			if (visualMinX < actualMinX && visualMinX > 0)
			{
				xMin = visualMinX;
			}
			else
			{
				xMin = actualMinX;
			}
			if (visualMaxX > actualMaxX)
			{
				xMax = visualMaxX;
			}
			else
			{
				xMax = actualMaxX;
			}
		}

		/// <summary>
		/// Renders one data item into an image file and returns its path, or an empty string when
		/// the item holds neither a chromatogram nor a spectrum. An off-screen 800 by 300 plot
		/// control receives the item plus grid, font, line and zoom settings. Its first pane is
		/// drawn to the file, then the item is removed and the control disposed.
		/// </summary>
		public static string CreateDataItemGraphic(IAppState appState, IDataItem dataItem, string reportPath,
			int itemNumber, ReportDestination reportDestination, ReportStyleType reportStyleType, double xMin, double xMax)
		{
			Trace.WriteLineIf(ts.TraceInfo, "CreateDataItemGraphic entered");
			string graphicPath = "";
			UIUpdateDisplayPlotControlBase plotControl = null;


			IUIUpdateDisplay plotSource = null;

			IChromatogram chrom = dataItem.DataObj as IChromatogram;
			if (chrom != null)
			{
				plotControl = new ChromatogramUIUpdateDisplay();
			}

			// Checked after the chromatogram, so an item exposing both gets the spectrum control.
			ISpectrum spec = dataItem.InnerDataObject as ISpectrum;
			if (spec != null)
			{
				plotControl = new SpectrumUIUpdateDisplay();
			}

			if (plotControl != null)
			{
				((System.ComponentModel.ISupportInitialize)(plotControl)).BeginInit();
				plotControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
					| System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right);
				plotControl.ListModeSupported = false;
				plotControl.Location = new System.Drawing.Point(0, 0);
				plotControl.Name = "plotControl";
				plotControl.NumColumnsPerPage = 1;
				plotControl.NumRowsPerPage = 1;
				plotControl.PaneMode = Agilent.MassSpectrometry.DataAnalysis.PaneMode.List;
				plotControl.Panes.ColumnCount = 0;
				plotControl.Panes.RowCount = 0;
				plotControl.SelectedPaneBorderColor = System.Drawing.Color.Cyan;
				plotControl.Size = new System.Drawing.Size(800, 300);
				plotControl.Text = "ReportGenerator_PlotControl";

				plotControl.BackColor = Color.White;
				((System.ComponentModel.ISupportInitialize)(plotControl)).EndInit();
				plotSource = plotControl;

				IPSetLineDefinitions lineDefs = appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as IPSetLineDefinitions;

				plotControl.ShowGridlines = lineDefs.ShowPlotGrid;
				plotControl.Font = new Font(plotControl.Font.FontFamily, lineDefs.PlotFontSize, lineDefs.PlotFontStyle);

				if (chrom != null)
				{
					PSetChromAnnotation chromAnnotations = appState.GetParameterSet(QualAppSettingsMethod.ParamKeyChromatogramAnnotations) as PSetChromAnnotation;
					plotControl.LinePreference = chromAnnotations.LinePreferenceType;
				}
				if (spec != null)
				{
					PSetMSAnnotation msAnnotations = appState.GetParameterSet(QualAppSettingsMethod.ParamKeySpectrumAnnotations) as PSetMSAnnotation;
					plotControl.LinePreference = msAnnotations.LinePreferenceType;

					List<String> msSymbols = new List<string>();
					msSymbols.Add(PlotPreferences.KeyPlotSymbol_Precursors);
					msSymbols.Add(PlotPreferences.KeyPlotSymbol_IsotopeAbundance);
					plotControl.SetVisibleSymbolKeys(msSymbols);
					plotControl.OverridePlotPreferencesKey = "PresentationLayer_DisplayPreferencesOverride";
				}

				// Forced to true while the item is in the plot; the saved value is put back after
				// the image is written.
				bool savedPrefsExhibit = dataItem.DisplayPreferences.Exhibit;
				dataItem.DisplayPreferences.Exhibit = true;

				if (plotControl.InvokeRequired)
				{
					addItemDelegate aid = new addItemDelegate(plotSource.AddItem);
					aid.Invoke(dataItem, true);
				}
				else
				{
					plotSource.AddItem(dataItem, true);
				}

				IPlotPreferences plotPrefs = dataItem.DisplayPreferences as IPlotPreferences;
				if (null != plotPrefs)
				{
					// An item without its own zoom gets the shared range from GetXLimits; that
					// range stays in the item's preferences after the method returns.
					if (plotPrefs.XZoomRange == null || plotPrefs.XZoomRange.IsEmpty())
					{
						plotPrefs.XZoomRange = new MinMaxRange(xMin, xMax);
					}

					// Only a non-empty range whose start and end differ is applied, so a
					// zero-width range such as 0–0 is not.
					if (plotPrefs.XZoomRange != null && !plotPrefs.XZoomRange.IsEmpty() && plotPrefs.XZoomRange.Start != plotPrefs.XZoomRange.End)
					{
						if (plotControl.InvokeRequired)
						{
							changeZoomRangeDelegate crd = new changeZoomRangeDelegate(plotControl.ChangeZoomRange);
							crd.Invoke(true, dataItem);
						}
						else
						{
							plotControl.ChangeZoomRange(true, dataItem);
						}
					}

					if (plotPrefs.YZoomRange != null && !plotPrefs.YZoomRange.IsEmpty() && plotPrefs.YZoomRange.Start != plotPrefs.YZoomRange.End)
					{
						if (plotControl.InvokeRequired)
						{
							changeZoomRangeDelegate crd = new changeZoomRangeDelegate(plotControl.ChangeZoomRange);
							crd.Invoke(false, dataItem);
						}
						else
						{
							plotControl.ChangeZoomRange(false, dataItem);
						}
					}
				}

				if (plotControl.InvokeRequired)
				{
					unselectAllPanesDelegate ud = new unselectAllPanesDelegate(plotControl.UnselectAllPanes);
					ud.Invoke();
				}
				else
				{
					plotControl.UnselectAllPanes();
				}
				// Results-style reports omit the highlighted peak marker.
				if (reportStyleType == ReportStyleType.Results)
				{
					plotControl.DrawHighlightedPeakMarker = false;
				}

				string appendText = string.Empty;
				try
				{
					// The data title becomes part of the file name: an underscore plus the title
					// with characters invalid in file names removed, e.g. title MS/MS gives _MSMS.
					// Any exception leaves the suffix empty.
					IFXData ifxData = dataItem.InnerDataObject as IFXData;
					if (ifxData != null && !string.IsNullOrEmpty(ifxData.Title))
					{
						string testFilePath = "_" + ifxData.Title;
						String invalid = new String(Path.GetInvalidFileNameChars());
						StringBuilder aValidFilename = new StringBuilder();
						foreach (char aCharacter in testFilePath)
						{
							bool invalidChar = false;
							foreach (char aBadCharacter in invalid)
							{
								if (aBadCharacter == aCharacter)
								{
									invalidChar = true;
									break;
								}
							}
							if (!invalidChar)
							{
								aValidFilename.Append(aCharacter);
							}
						}
						if (!string.IsNullOrEmpty(aValidFilename.ToString()))
						{
							appendText = aValidFilename.ToString();
						}
					}
				}
				catch
				{
				}


				// Screen output uses bitmaps and everything else uses EMF, so printed and PDF
				// output stay vector-based (where metafiles are recorded).
				if (reportDestination == ReportDestination.Screen || !m_MetafilesRecorded)
				{
					// The directory of reportPath is used, so out/Report.xml and out/ both give
					// the folder out; e.g. item 3 with title MS/MS gives out/3_MSMS.bmp.
					graphicPath = Path.GetDirectoryName(reportPath) + Path.DirectorySeparatorChar + itemNumber.ToString(NumberFormatInfo.InvariantInfo) + appendText +".bmp";
				}
				else
				{
					graphicPath = Path.GetDirectoryName(reportPath) + Path.DirectorySeparatorChar + itemNumber.ToString(NumberFormatInfo.InvariantInfo) + appendText + ".emf";
				}

				using (FileStream fs = new FileStream(graphicPath, FileMode.Create, FileAccess.Write))
				{
					// The same condition as for the name, so the extension always matches the
					// content written.
					if(reportDestination == ReportDestination.Screen || !m_MetafilesRecorded)
					{
						// The bitmap matches the pane size at 24 bits per pixel and is written to
						// the stream as BMP.
						System.Drawing.Bitmap bit = new System.Drawing.Bitmap(plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
						using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bit))
						{
							plotControl.Panes[0, 0].DrawTo(g, 0, 0, plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height);
						}
						bit.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
						bit.Dispose();
					}
					else
					{
						// The control's device context only serves as the metafile's reference and
						// is released before drawing into it.
						Graphics g = plotControl.CreateGraphics();
						IntPtr hdc = g.GetHdc();

						// Allows room for the right and bottom borders to be drawn
						Metafile m = null;
						try
						{
							m = new Metafile(fs, hdc, new Rectangle(0, 0, plotControl.Panes[0, 0].Width + 1, plotControl.Panes[0, 0].Height + 1), MetafileFrameUnit.Pixel);
						}
						finally
						{
							g.ReleaseHdc(hdc);
							g.Dispose();
						}

						using (m)
						using (Graphics graph = Graphics.FromImage(m))
						{
							if (plotControl.InvokeRequired)
							{
								drawToDelegate draw = new drawToDelegate(plotControl.Panes[0, 0].DrawTo);
								draw.Invoke(graph, 0, 0, plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height);
							}
							else
							{
								plotControl.Panes[0, 0].DrawTo(graph, 0, 0, plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height);
							}
						}
					}

					

					fs.Flush();
					fs.Close();
				}

				dataItem.DisplayPreferences.Exhibit = savedPrefsExhibit;

				if (plotControl.InvokeRequired)
				{
					deleteItemDelegate did = new deleteItemDelegate(plotSource.DeleteItem);
					did.Invoke(dataItem);
				}
				else
				{
					plotSource.DeleteItem(dataItem);
				}

				plotControl.Dispose();
			}
			Trace.WriteLineIf(ts.TraceInfo, "CreateDataItemGraphic exit");
			return graphicPath;
		}

		/// <summary>
		/// Draws several items overlaid in one pane and returns the image path. The result is empty
		/// when the array is null or the first item is neither a chromatogram nor a spectrum. The
		/// first item decides the plot type, so at least one item is required. topPlot picks the
		/// plot on top; per-item zooms apply, but there is no shared fallback range and no Exhibit
		/// change.
		/// </summary>
		public static string CreateDataItemOverlaidGraphic(IAppState appState, IDataItem[] dataItems, long topPlot,
			string reportPath, int itemNumber, ReportDestination reportDestination, ReportStyleType reportStyleType)
		{
			Trace.WriteLineIf(ts.TraceInfo, "CreateDataItemOverlaidGraphic entered");
			string graphicPath = "";
			UIUpdateDisplayPlotControlBase plotControl = null;

			IUIUpdateDisplay plotSource = null;
			if (dataItems != null)
			{
				IChromatogram chrom = dataItems[0].DataObj as IChromatogram;
				if (chrom != null)
				{
					plotControl = new ChromatogramUIUpdateDisplay();
				}

				ISpectrum spec = dataItems[0].InnerDataObject as ISpectrum;
				if (spec != null)
				{
					plotControl = new SpectrumUIUpdateDisplay();
				}

				if (plotControl != null)
				{
					((System.ComponentModel.ISupportInitialize)(plotControl)).BeginInit();
					plotControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right);
					plotControl.ListModeSupported = false;
					plotControl.Location = new System.Drawing.Point(0, 0);
					plotControl.Name = "plotControl";
					plotControl.NumColumnsPerPage = 1;
					plotControl.NumRowsPerPage = 1;
					plotControl.PaneMode = Agilent.MassSpectrometry.DataAnalysis.PaneMode.List;
					plotControl.Panes.ColumnCount = 0;
					plotControl.Panes.RowCount = 0;
					plotControl.SelectedPaneBorderColor = System.Drawing.Color.Cyan;
					plotControl.Size = new System.Drawing.Size(800, 300);
					plotControl.Text = "ReportGenerator_PlotControl";

					plotControl.BackColor = System.Drawing.Color.White;
					((System.ComponentModel.ISupportInitialize)(plotControl)).EndInit();
					plotSource = plotControl;

					IPSetLineDefinitions lineDefs = appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as IPSetLineDefinitions;

					plotControl.ShowGridlines = lineDefs.ShowPlotGrid;
					plotControl.Font = new Font(plotControl.Font.FontFamily, lineDefs.PlotFontSize, lineDefs.PlotFontStyle);

					if (chrom != null)
					{
						PSetChromAnnotation chromAnnotations = appState.GetParameterSet(QualAppSettingsMethod.ParamKeyChromatogramAnnotations) as PSetChromAnnotation;
						plotControl.LinePreference = chromAnnotations.LinePreferenceType;
					}
					if (spec != null)
					{
						PSetMSAnnotation msAnnotations = appState.GetParameterSet(QualAppSettingsMethod.ParamKeySpectrumAnnotations) as PSetMSAnnotation;
						plotControl.LinePreference = msAnnotations.LinePreferenceType;
					}

					// unselect any selected panes and move the top plot to the top
					plotControl.PaneMode = Agilent.MassSpectrometry.DataAnalysis.PaneMode.Overlay;
					// Items are added and zoomed one by one in array order.
					foreach (IDataItem dataItem in dataItems)
					{
						if (plotControl.InvokeRequired)
						{
							addItemDelegate aid = new addItemDelegate(plotSource.AddItem);
							aid.Invoke(dataItem, true);
						}
						else
						{
							plotSource.AddItem(dataItem, true);
						}

						IPlotPreferences plotPrefs = (IPlotPreferences)dataItem.DisplayPreferences;

						if (null != plotPrefs)
						{
							if (plotPrefs.XZoomRange != null && !plotPrefs.XZoomRange.IsEmpty() && plotPrefs.XZoomRange.Start != plotPrefs.XZoomRange.End)
							{
								if (plotControl.InvokeRequired)
								{
									changeZoomRangeDelegate crd = new changeZoomRangeDelegate(plotControl.ChangeZoomRange);
									crd.Invoke(true, dataItem);
								}
								else
								{
									plotControl.ChangeZoomRange(true, dataItem);
								}
							}

							if (plotPrefs.YZoomRange != null && !plotPrefs.YZoomRange.IsEmpty() && plotPrefs.YZoomRange.Start != plotPrefs.YZoomRange.End)
							{
								if (plotControl.InvokeRequired)
								{
									changeZoomRangeDelegate crd = new changeZoomRangeDelegate(plotControl.ChangeZoomRange);
									crd.Invoke(false, dataItem);
								}
								else
								{
									plotControl.ChangeZoomRange(false, dataItem);
								}
							}
						}
					}

					if (plotControl.InvokeRequired)
					{
						unselectAllPanesDelegate ud = new unselectAllPanesDelegate(plotControl.UnselectAllPanes);
						ud.Invoke();
					}
					else
					{
						plotControl.UnselectAllPanes();
					}

					if (reportStyleType == ReportStyleType.Results)
					{
						plotControl.DrawHighlightedPeakMarker = false;
					}

					// Set only after every item is in the plot.
					plotControl.TopPlot = (int)topPlot;
					if (reportDestination == ReportDestination.Screen || !m_MetafilesRecorded)
					{
						// reportPath is joined without a separator, so it must be a folder ending
						// in one; e.g. out/ with item 2 gives out/image2.bmp.
						graphicPath = reportPath + m_ImageFilename + itemNumber.ToString(NumberFormatInfo.InvariantInfo) + ".bmp";
					}
					else
					{
						graphicPath = reportPath + m_ImageFilename + itemNumber.ToString(NumberFormatInfo.InvariantInfo) + ".emf";
					}
					using (FileStream fs = new FileStream(graphicPath, FileMode.Create, FileAccess.Write))
					{
						if (reportDestination == ReportDestination.Screen || !m_MetafilesRecorded)
						{
							// A fixed 800 by 300 bitmap, the same size the control was given.
							System.Drawing.Bitmap bit = new System.Drawing.Bitmap(800, 300, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
							using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bit))
							{
								plotControl.Panes[0, 0].DrawTo(g, 0, 0, 800, 300);
							}
							bit.Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
							bit.Dispose();
						}
						else
						{
							Graphics g = plotControl.CreateGraphics();
							IntPtr hdc = g.GetHdc();

							Metafile m = null;
							try
							{
								m = new Metafile(fs, hdc, new Rectangle(0, 0, 800, 300), MetafileFrameUnit.Pixel);

								using (m)
								using (Graphics graph = Graphics.FromImage(m))
								{
									if (plotControl.InvokeRequired)
									{
										drawToDelegate draw = new drawToDelegate(plotControl.Panes[0, 0].DrawTo);
										draw.Invoke(graph, 0, 0, plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height);
									}
									else
									{
										plotControl.Panes[0, 0].DrawTo(graph, 0, 0, plotControl.Panes[0, 0].Width, plotControl.Panes[0, 0].Height);
									}
								}
							}
							finally
							{
								g.ReleaseHdc(hdc);
							}
							g.Dispose();
						}

						fs.Flush();
						fs.Close();
					}
					// Back to list mode before the items are removed one by one.
					plotControl.PaneMode = Agilent.MassSpectrometry.DataAnalysis.PaneMode.List;

					foreach (IDataItem dataItem in dataItems)
					{
						if (plotControl.InvokeRequired)
						{
							deleteItemDelegate did = new deleteItemDelegate(plotSource.DeleteItem);
							did.Invoke(dataItem);
						}
						else
						{
							plotSource.DeleteItem(dataItem);
						}
					}
					plotSource = null;
					plotControl.Dispose();
					plotControl = null;
				}
			}
			Trace.WriteLineIf(ts.TraceInfo, "CreateDataItemOverlaidGraphic exit");
			return graphicPath;
		}
		#endregion

		#region Public Events
		/// <summary>
		/// Raised through NotifyAlgorithmProgress for each run: Begin at 0, Middle steps between,
		/// End at 100.
		/// </summary>
		public event ProgressEventHandler ProgressEvent;
		#endregion
	}
}
