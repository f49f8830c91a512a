using System;
using System.Diagnostics;

using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Agilent.MassSpectrometry.DataAnalysis.MsPeak;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.CompoundIdAlg;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
    /// <summary>
    /// This class is used to create a XML file containing the experiment results.
    /// </summary>
    class ReportMzDataWriter : IArcherReportWriter, IDisposable
    {
        //
        // static memeber
        //
        private static TraceSwitch ts = new TraceSwitch("ReportMzDataWriter", "Trace for ReportMzDataWriter");

        // mzData export object
        private IMzDataExport               m_mzDataExport;

        // parent object
        private ReportGenerator             m_Parent;

        // Flag to manually track disposal state
        private bool                        m_Disposed;

        // The mzData file name
        private string                      m_FileName;

        ///
        /// <summary>The ReportMzDataWriter constructor</summary>
        /// <param name="filename">The report file name.</param>
        /// 
        public ReportMzDataWriter(string filename)
        {
            Trace.WriteLineIf(ts.TraceInfo,"Constructing ReportXMLWriter");

            // parent is null in this case
            m_Parent = null;

            // create mzdata export object
            m_mzDataExport = new MzDataExport();

            OpenFile(filename);
        }

        ///
        /// <summary>The ReportMzDataWriter constructor</summary>
        /// <param name="filename">The report file name.</param>
        /// <param name="parent">The report generator that receives progress notifications.</param>
        /// 
        public ReportMzDataWriter(string filename, ReportGenerator parent)
        {
            Trace.WriteLineIf(ts.TraceInfo,"Constructing ReportXMLWriter");

            // Progress from the export algorithm is passed to this parent; the one-argument
            // constructor leaves it null and does not subscribe to progress.
            m_Parent = parent;

            // create mzdata export object
            m_mzDataExport = new MzDataExport();

            // connect up our progress event handler in case algorithms report progress
            IInterruptAlgorithm ia = m_mzDataExport as IInterruptAlgorithm;
            // Only subscribe when the export object supports interruption; otherwise no progress
            // events arrive.
            if (ia != null)
                ia.ProgressEvent += new ProgressEventHandler(OnFunctionProgressEvent);

            OpenFile(filename);
        }

        ~ReportMzDataWriter()
        {
            Trace.WriteLineIf(ts.TraceInfo,"Destructing ReportXMLWriter");
        }

        private bool OpenFile(string filename)
        {
            Trace.WriteLineIf(ts.TraceInfo,"OpenFile entered");
            m_FileName = filename;
            Trace.WriteLineIf(ts.TraceInfo,"OpenFile exit");
            return true;
        }

        private void CloseFile()
        {
            Trace.WriteLineIf(ts.TraceInfo,"CloseFile entered");

            Trace.WriteLineIf(ts.TraceInfo,"CloseFile exit");
        }

        private void CheckStatus()
        {
            if (m_Disposed)
            {
                Trace.WriteLineIf(ts.TraceError,"The ReportMzDataWriter object has been disposed.");
                throw new ObjectDisposedException("The ReportMzDataWriter object has been disposed.");
            }
        }



        /// <summary>
        /// Dispose of the component.
        /// Closes the file.
        /// </summary>
        public void Dispose()
        {
            Trace.WriteLineIf(ts.TraceInfo,"Dispose entered");

            // The lock and the flag make Dispose run CloseFile at most once, even when called
            // repeatedly or from several threads.
            lock (this)
            {
                if (!m_Disposed)
                {
                    // clean up resources
                    CloseFile();

                    m_Disposed = true;

                    // No finalization needed any more
                    GC.SuppressFinalize(this);
                }
            }

            Trace.WriteLineIf(ts.TraceInfo,"Dispose exit");
        }


        public void WriteEntireDataFile(IAppState appState, IPSetReportCommand paramSet, IAnalysis[] selectedAnalyses)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteEntireDataFile entered");

            // Every public write method calls this first, so any call after Dispose throws
            // ObjectDisposedException.
            CheckStatus();

            // Only the first selected analysis is exported; an empty array throws here.
            IDataAccess da  = selectedAnalyses[0].DataAccess;

            IMzDataExportParameter ep = new MzDataExportParameter();
            ep.FileName             = m_FileName;
            ep.UseDefaultFileName   = paramSet.UseDefaultFilename;

            // Each export setting is read from the application state by its own mzData key and
            // cast to the type the export parameter expects. An invalid cast throws here, before
            // any output is written.
            ep.MsChargeStateParameters      = (IPSetChargeStateAssignment)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataChargeStateAssignment);
            ep.MsMsChargeStateParameters    = (IPSetChargeStateAssignment)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataMSMSChargeStateAssignment);
            ep.MsPeakFilters                = (IPSetPeakFilter)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataPeakFilters);
            ep.MsMsPeakFilters              = (IPSetPeakFilter)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataMSMSPeakFilters);
            ep.MzDataExportOptions          = (IPSetMzDataExportOptions)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataExportOptions);
            ep.TofPeakFindParameters        = (IPSetTofPeakFinder)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataTofPeakFinder);

            // Progress reported during this call reaches the parent through
            // OnFunctionProgressEvent.
            m_mzDataExport.ExportToMzData(da, ep);

            Trace.WriteLineIf(ts.TraceInfo,"WriteEntireDataFile exit");
        }

        /// <summary>
        /// Writes no sample information; the item number comes back unchanged.
        /// </summary>
        public int WriteSampleInfo(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber, bool generalInfoOnly)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteSampleInfo entered");

            CheckStatus();

            int itemNumber = startingItemNumber;
            ReportContents selContents = paramSet.SelectedContents;

            Trace.WriteLineIf(ts.TraceInfo,"WriteSampleInfo exit");

            return itemNumber;
        }


        /// <summary>
        /// Writes no method content; the item number comes back unchanged.
        /// </summary>
        public int WriteDAMethod(IPSetReportCommand paramSet, QualDAMethod daMethod,
                                        IDataItem[] methodDataItems, bool isMethodDirty, int startingItemNumber)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteDAMethod entered");

            CheckStatus();

            int itemNumber = startingItemNumber;

            Trace.WriteLineIf(ts.TraceInfo,"WriteDAMethod exit");

            return itemNumber;
        }


        private void WriteParameters(IParameterSet iParameterSet, String namePrefix)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteParameters entered");

            CheckStatus();

            Trace.WriteLineIf(ts.TraceInfo,"WriteParameters exit");
        }



        /// <summary>
        /// Writes no acquisition method; the item number comes back unchanged.
        /// </summary>
        public int WriteAcqMethod(IPSetReportCommand paramSet, int startingItemNumber)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteAcqMethod entered");

            CheckStatus();

            int itemNumber = startingItemNumber;

            Trace.WriteLineIf(ts.TraceInfo,"WriteAcqMethod exit");

            return itemNumber;
        }



        /// <summary>
        /// Writes no MS actuals; the item number comes back unchanged.
        /// </summary>
        public int WriteMSActuals(IPSetReportCommand paramSet, 
            IDataItem[] selectednodes, int startingItemNumber)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteMSActuals entered");

            CheckStatus();

            int itemNumber = startingItemNumber;

            Trace.WriteLineIf(ts.TraceInfo,"WriteMSActuals exit");

            return itemNumber;
        }

 
        /// <summary>
        /// Write the compound table information.
        /// </summary>
        /// <param name="paramSet">The parameterset.</param>
        /// <param name="selectednodes">The list of DisplayItems.</param>
        /// <param name="startingItemNumber">The item number.</param>
        /// <returns>The next working item number.</returns>
        public int WriteCompoundTable(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteCompoundTable entered");

            CheckStatus();

            int itemNumber = startingItemNumber;

            Trace.WriteLineIf(ts.TraceInfo,"WriteCompoundTable exit");

            return itemNumber;
        }



        /// <summary>
        /// Exports the mass spectra passed in in the selectednodes to the mzData file.
        /// </summary>
        /// <param name="appState">The IAppState interface</param>
        /// <param name="paramSet">The paramter set defined by the user.</param>
        /// <param name="selectednodes">The selected data items to be exported.</param>
        /// <param name="startingItemNumber">The item number</param>
        /// <param name="reportPath">The report path (not used)</param>
        /// <param name="reportStyleType">The report style (not used)</param>
        /// <param name="xMin">xMin value in minutes</param>
        /// <param name="xMax">xMax value in minutes</param>
        /// <returns>The item number increased by the number of spectra exported.</returns>
        public int WriteDataItems(IAppState appState, IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber,
            string reportPath, ReportStyleType reportStyleType, double xMin, double xMax)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteDataItems entered");
            CheckStatus();

            // The returned number grows by one only for each item that is actually exported as a
            // mass spectrum. For example, 5 selected items of which 3 are spectra, starting at 10,
            // return 13.
            int itemNumber = startingItemNumber;

            // check that we have at least one data item
            if (selectednodes.GetLength(0) > 0)
            {
                // check that the first data item is an ISpectrum
                ISpectrum firstSpectrum = selectednodes[0].InnerDataObject as ISpectrum;
                // The whole export runs only when the first item is an ISpectrum. Otherwise
                // nothing is written and the starting number is returned.
                if (firstSpectrum != null)
                {
                    // get parent analysis
                    DataItemQueryBuilder idqb = new DataItemQueryBuilder();
                    idqb.ClearConditions();
                    // Finds the analysis that owns the first item by matching its data source ID.
                    // All spectra are exported under that one analysis.
                    idqb.AddCondition(DataItemXMLAttrs.DataSourceID,
                                     CompareOptions.Equals,
                                     selectednodes[0].DataSourceID);

                    IDataItem[] itemsFound = appState.QueryForDataItems(idqb);
                    // Assumes the query finds at least one item and that it is an analysis; if
                    // not, this line or the next one throws.
                    IAnalysis analysis = itemsFound[0].DataObj as IAnalysis;

                    // export this analysis to mzdata
                    IDataAccess da = analysis.DataAccess;

                    IMzDataExportParameter ep = new MzDataExportParameter();
                    ep.FileName = m_FileName;
                    ep.UseDefaultFileName = paramSet.UseDefaultFilename;
                    ep.MsChargeStateParameters = (IPSetChargeStateAssignment)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataChargeStateAssignment);
                    ep.MsMsChargeStateParameters = (IPSetChargeStateAssignment)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataMSMSChargeStateAssignment);
                    ep.MsPeakFilters = (IPSetPeakFilter)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataPeakFilters);
                    ep.MsMsPeakFilters = (IPSetPeakFilter)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataMSMSPeakFilters);
                    ep.MzDataExportOptions = (IPSetMzDataExportOptions)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataExportOptions);
                    ep.TofPeakFindParameters = (IPSetTofPeakFinder)appState.GetParameterSet(QualDAMethod.ParamKeyMzDataTofPeakFinder);
                    
                    // begin exporting analysis
                    m_mzDataExport.BeginExportingSpectrumData(da, ep, selectednodes.Length);

                    // now export the spectra
                    // first spectrum number is 1, not zero
                    int spectrumNumber = 1;
                    foreach (IDataItem idi in selectednodes)
                    {
                        IMassSpectrum spectrum = idi.InnerDataObject as IMassSpectrum;
                        // Items that are not mass spectra are skipped and do not use up a spectrum
                        // number, so the numbers stay 1, 2, 3 and so on with no gaps.
                        if (spectrum != null)
                        {
                            m_mzDataExport.ExportSpectrum(spectrum, spectrumNumber);

                            itemNumber++;
                            spectrumNumber++;
                        }
                    }

                    // tell algorithm that we are done
                    m_mzDataExport.EndExportingSpectrumData();
                }
            }

            // done
            Trace.WriteLineIf(ts.TraceInfo,"WriteDataItems exit");
            return itemNumber;
        }


        public int WriteOverlaidGraphics(IAppState appState, IPSetReportCommand paramSet, 
                                        IDataItem[] selectednodes, int startingItemNumber, string reportPath,
                                        ReportStyleType reportStyleType)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteOverlaidGraphics entered");

            CheckStatus();

            int itemNumber = startingItemNumber;

            Trace.WriteLineIf(ts.TraceInfo,"WriteOverlaidGraphics exit");

            return itemNumber;
        }

        /// <summary>
        /// mzData holds spectra only: writes no formula MS/MS details; the item number comes back
        /// unchanged.
        /// </summary>
        public int WriteFormulaMSMSDetailsTable(IPSetReportCommand paramSet, IDataItem[] selectednodes, int startingItemNumber)
        {
            CheckStatus();

            return startingItemNumber;
        }

        /// <summary>
        /// mzData holds spectra only: writes no formula table; the item number comes back unchanged.
        /// </summary>
        public int WriteFormulaTable(IPSetReportCommand paramSet, IFormulaCalculatorResults formulaResults, int analysisId, int startingItemNumber)
        {
            CheckStatus();

            return startingItemNumber;
        }

        /// <summary>
        /// mzData holds spectra only: writes no mass table; the item number comes back unchanged.
        /// </summary>
        public int WriteMassTable(IPSetReportCommand paramSet, PsetStackAndResults<PSetMassCalculator, MassCalculatorResults> massResults, int analysisId, int startingItemNumber)
        {
            CheckStatus();

            return startingItemNumber;
        }

       
        /// <summary>
        /// Writes no summary; the starting number is returned as is.
        /// </summary>
        public int WriteSummaryInfomation(int totalDataItems, int startingItemNumber)
        {
            Trace.WriteLineIf(ts.TraceInfo,"WriteSummaryInfomation entered");

            CheckStatus();

            Trace.WriteLineIf(ts.TraceInfo,"WriteSummaryInfomation exit");

            return startingItemNumber;
        }

        public CancelIndicator  CancelIndicator
        {
            set
            {
                // pass the cancel indicator on to the export algorithm
                IInterruptAlgorithm ia = m_mzDataExport as IInterruptAlgorithm;
                // If the export object does not support interruption, the cancel request is
                // silently ignored.
                if (ia != null)
                    ia.CancelIndicator = value;
            }
        }

        private void OnFunctionProgressEvent(Object sender, ProgressEventArgs args)
        {
            // Only subscribed in the constructor that sets a parent, so m_Parent is not null here.
            m_Parent.NotifyAlgorithmProgress(args.ProgressStage, args.StageMessage, args.PercentComplete);
        }
    }
}
