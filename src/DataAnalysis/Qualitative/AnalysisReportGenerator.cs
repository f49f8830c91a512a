/*
 * Writes an analysis report as XML for the selected analyses and sends it to the report engine.
 * GenerateAnalysisReport passes the selection to the inherited GenerateReport, and the report
 * content comes from the GenerateReportSpecialized override. That override opens an intermediate
 * report location and writes one Report element. Its sections are user chromatograms, user spectra
 * and compounds, each switched on or off by the analysis report settings, followed by counts,
 * section titles, formula calculator element limits and the DA method. The location is closed even
 * when writing fails. The report is sent only when at least one chromatogram or spectrum was
 * written; otherwise a no-data error is raised.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Agilent.MassSpectrometry.Properties;
using Agilent.MassSpectrometry.Reporting;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
    public class AnalysisReportGenerator : BaseReportGenerator
    {
        #region Private Members
        /// <summary>
        /// Flags choosing which sections and tables are written.
        /// </summary>
        private IPSetAnalysisReportSettings m_analysisReportSettings;
        private IDataItem[] m_diSelectedAnalysis;
        #endregion

        #region Constructors
        public AnalysisReportGenerator(IAppState appState, 
            IPSetPrintQualReportOptions generateReportSettings, 
            IPSetAnalysisReportSettings analysisReportSettings, 
            IPSetCommonReportSettings commonReportSettings, 
            IDataItem[] diSelectedAnalysis) 
            : base(appState, generateReportSettings, commonReportSettings)
        {
            this.m_analysisReportSettings = analysisReportSettings;
            this.m_diSelectedAnalysis = diSelectedAnalysis;
        }
        #endregion

        #region Invokable members
        public void GenerateAnalysisReport()
        {
            GenerateReport(this.m_diSelectedAnalysis);
        }
        #endregion

        #region Specialized overrides      
        /// <summary>
        /// All XmlTextWriter output here is written between opening and closing the intermediate
        /// location.
        /// </summary>
        protected override void GenerateReportSpecialized(IDataItem[] selectedAnalysis)
        {
            OpenIntermediateReportLocation(ReportStyleType.AnalysisReport, selectedAnalysis);
            
            // Stays 0 if any write throws; the exception then propagates after the finally block,
            // so the send step is never reached.
            int numberOfDatasetsToReport = 0;
            try
            {
                XmlTextWriter.WriteStartElement("Report");
				WriteSampleInformation(selectedAnalysis);
                WriteProteinSampleInformation(selectedAnalysis);
                // The order of these calls sets the order of the sections in the XML.
                int numOfUserChroms = WriteUserChromatograms(selectedAnalysis);
                int numOfUserSpec  = WriteUserSpectra(selectedAnalysis);
                // Holds the number of compound chromatograms and spectra written, not the number
                // of compounds; three compounds that each have one shown spectrum and one shown
                // chromatogram give 6.
                int numberOfCpds = WriteCompounds(selectedAnalysis);
                
                string qualVersion = QualUtilities.GetQualVersion();                

                XmlTextWriter.WriteElementString("QualVersion", qualVersion);
                // True only when more than one analysis is selected.
                if (IsMultiFileReport(selectedAnalysis) == true)
                {
                    XmlTextWriter.WriteElementString("MultiFileReport", "true");
                }
                else
                {
                    XmlTextWriter.WriteElementString("MultiFileReport", "false");
                }

                // Counts use invariant formatting so they read the same in any culture.
                XmlTextWriter.WriteElementString("NumOfCompounds", numberOfCpds.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("NumOfUserChroms", numOfUserChroms.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("NumOfUserSpectra", numOfUserSpec.ToString(NumberFormatInfo.InvariantInfo));

                // Section titles are emitted only for sections with content, so a zero count
                // leaves its title element out.
                if (numberOfCpds > 0)
                {
                    XmlTextWriter.WriteElementString("TitleCompoundSection", Resources.TitleCompoundSection);
                }
                if (numOfUserChroms > 0)
                {
                    XmlTextWriter.WriteElementString("TitleUserChromSection", Resources.TitleUserChromSection);
                }
                if (numOfUserSpec > 0)
                {
                    XmlTextWriter.WriteElementString("TitleUserSpectraSection", Resources.TitleUserSpectraSection);
                }

                // Writes nothing when the current method has no formula calculator parameters or
                // no element limits parameter.
                WriteElementLimits();

                WriteDAMethod();

                XmlTextWriter.WriteEndElement(); // Close Report.
                // Reached only when every write succeeded; 2 user chromatograms, 0 user spectra
                // and 6 compound items give 8.
                numberOfDatasetsToReport = numOfUserChroms + numOfUserSpec + numberOfCpds; 
            }
            finally
            {
                CloseIntermediateReportLocation();
            }

            // A report with nothing in its three sections is not sent; the user gets a no-data
            // message instead.
            if (numberOfDatasetsToReport > 0)
            {
                SendReportToReportEngine(ReportStyleType.AnalysisReport, selectedAnalysis);
            }
            else
            {
                // If no report data, throw an error!!
                throw new MSDAApplicationException(
                            new UserMessage(0, "", ExceptionUtilities.CallerID, ReportGeneratorMessages.NoDataSelectedForReport));
            }
        }

        /// <summary>
        /// Returns the count of user chromatograms written. When user chromatograms are turned off
        /// it writes no UserChromatograms element and returns 0.
        /// </summary>
        private int WriteUserChromatograms(IDataItem[] selectedAnalysis)
        {
            if (!m_analysisReportSettings.ShowUserChromatograms)
            {
                return 0;
            }

            IDataItem[] diUserChroms = 
                QueryDataItemsToReport(selectedAnalysis, ItemGroup.UserChromatograms, ItemType.Chromatogram);

            // The element is written even when the query finds no chromatograms; it is then empty
            // and the count is 0.
            XmlTextWriter.WriteStartElement("UserChromatograms");

            for (int i = 0; i < diUserChroms.Length; i++)
            {
                // Peak table and signal-to-noise table flags come straight from the settings.
                WriteChromatogram(diUserChroms[i], 
                                  m_analysisReportSettings.ShowChromPeakTables, 
                                  m_analysisReportSettings.ShowSignalToNoiseResultTables, null, 0);
            }
            XmlTextWriter.WriteEndElement();
            
            return diUserChroms.Length; // Number of user chroms
        }

        /// <summary>
        /// Reads the element limits from the FormulaCalculator parameter set of the current DA
        /// method and writes them as an ElementLimits node with one Element child per limit.
        /// </summary>
        private void WriteElementLimits()
        {
            QualDAMethod damethod = AppState.CurrentDAMethod as QualDAMethod;
            IParameterSet fcParams = damethod["FormulaCalculator"];
            if (fcParams == null)
            {
                return;
            }

            IElementLimitListParameter limits = fcParams["ElementLimits"] as IElementLimitListParameter;
            if(limits == null)
            {
                return;
            }
            

            // Through ComplexType, each child's Element, Max and Min values come out in sorted key
            // order. An empty limit list writes no ElementLimits node at all, because WriteToXml
            // skips nodes with no elements and no children.
            ComplexType root = new ComplexType();
            root.NodeName = "ElementLimits";

            ComplexType child = null;

            foreach (IElementLimit limit in limits.Value)
            {
                child = new ComplexType();
                root.Children.Add(child);
                child.NodeName = "Element";
                child.Elements.Add("Element", limit.Element);
                child.Elements.Add("Min", limit.MinimumNumber.ToString(NumberFormatInfo.InvariantInfo));
                child.Elements.Add("Max", limit.MaximumNumber.ToString(NumberFormatInfo.InvariantInfo));
            }
            root.WriteToXml(XmlTextWriter);
            return;
        }

        /// <summary>
        /// Returns 0 and writes nothing when both compound chromatograms and compound spectra are
        /// off, or when the query returns null.
        /// </summary>
        private int WriteCompounds(IDataItem[] selectedAnalysis)
        {
            if(!m_analysisReportSettings.ShowCpdChromatograms &&
                !m_analysisReportSettings.ShowCpdSpectra)
            {
                return 0;
            }

            IDataItem[] diCompounds = 
                QueryDataItemsToReport(selectedAnalysis, ItemGroup.Compound, ItemType.Compound);

            if (diCompounds == null)
            {
                return 0;
            }

            int numChromAndSpecWritten = 0;

            XmlTextWriter.WriteStartElement("Compounds");
            // Reused for every compound: it is cleared and refilled with that compound's ID, then
            // passed to WriteSpectrum and WriteChromatogram so their output is tied to the
            // compound.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            for(int i = 0; i < diCompounds.Length; i++)
            {
                // Print some general stuff out.
                XmlTextWriter.WriteStartElement("Compound");
                XmlTextWriter.WriteElementString("CompoundID", diCompounds[i].ItemID.ToString(NumberFormatInfo.InvariantInfo));

                List<IDataItem> childItems = AppState.GetChildDataItems(diCompounds[i].ItemID);
                dict.Clear();
                dict.Add("CompoundID", diCompounds[i].ItemID.ToString(NumberFormatInfo.InvariantInfo));

                for (int j = 0; j < childItems.Count; j++)
                {
                    // A spectrum skipped by the flag also skips the chromatogram check through
                    // continue; an item has only one ItemType, so no chromatogram is passed over.
                    if (childItems[j].ItemType == ItemType.Spectrum)
                    {
                        if (!m_analysisReportSettings.ShowCpdSpectra)
                        {
                            continue;
                        }

                        WriteSpectrum(childItems[j],
                                      m_analysisReportSettings.ShowCpdSpectraPeakTables,
                                      false, // Library spectrum.
                                      false, // Difference spectrum.
                                      false, // show advanced info.
                                      dict);
                        // Only items actually written are counted; child items of other types are
                        // ignored.
                        numChromAndSpecWritten++;
                    }

                    if (childItems[j].ItemType == ItemType.Chromatogram)
                    {
                        if (!m_analysisReportSettings.ShowCpdChromatograms)
                        {
                            continue;
                        }

                        WriteChromatogram(childItems[j],
                                          m_analysisReportSettings.ShowCpdChromPeakTables,
                                          false, // SNR Tables..
                                          dict, 0);
                        numChromAndSpecWritten++;
                    }
                } 

                int compoundID = diCompounds[i].ItemID;

                // The database search table and formula results are written for every compound,
                // whatever the chromatogram and spectrum flags say.
                WriteDbSearchTable(diCompounds[i], "CompoundID", compoundID);

                ComplexType formulaResults = GetFormulaCalculatorResults(childItems);
                // AddForeignKey pushes CompoundID down to every child node as well; Dictionary.Add
                // throws if any of those nodes already has a CompoundID key.
                formulaResults.AddForeignKey("CompoundID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
                // Writes nothing if the results hold no elements and no children.
                formulaResults.WriteToXml(XmlTextWriter);

                XmlTextWriter.WriteEndElement(); // Compound;
            }
            XmlTextWriter.WriteEndElement();

            return numChromAndSpecWritten; // Number of chromatograms and Spectra written.
        }

        /// <summary>
        /// Returns the count of user spectra written, or 0 with no UserSpectra element when user
        /// spectra are off or the query returns null.
        /// </summary>
        private int WriteUserSpectra(IDataItem[] selectedAnalysis)
        {
            if (!m_analysisReportSettings.ShowUserSpectra)
            {
                return 0;
            }

            IDataItem[] diUserSpectra =
                QueryDataItemsToReport(selectedAnalysis, ItemGroup.UserSpectra, ItemType.Spectrum);

            if (diUserSpectra == null)
            {
                return 0;
            }

            XmlTextWriter.WriteStartElement("UserSpectra");
            for (int i = 0; i < diUserSpectra.Length; i++)
            {
                // User spectra, unlike compound spectra, follow the library and difference
                // spectrum settings and pass true for the advanced-info argument.
                WriteSpectrum(diUserSpectra[i], 
                              m_analysisReportSettings.ShowSpecPeakTables,
                              m_analysisReportSettings.ShowLibrarySpectrum, // Library spectrum.
                              m_analysisReportSettings.ShowDifferenceSpectrum, // Difference spectrum.
                              true,
                              null); // No legend text for user spectra (same as QDA 4.0).               
            }
            XmlTextWriter.WriteEndElement();

            return diUserSpectra.Length; //Number of spectra written.
        }

        private bool IsMultiFileReport(IDataItem[] selectedAnalysis)
        {
            if (selectedAnalysis.Length > 1)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
