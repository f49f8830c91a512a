/*
 * Builds the XML intermediate document for an interactive compound report and passes it to the
 * report engine. GenerateReportSpecialized writes one Report element through a fixed order of
 * writers inside a try/finally that closes the intermediate location. It then sends the report
 * only when the summed section counts are positive, and throws a no-data exception otherwise.
 * Compound details take one of two paths, chosen from the template: a standard path over the
 * sorted compound table, or an intact-protein walk-up path over compounds matched to non-peptide
 * sequence results. m_compoundMostAbundant is filled by WriteCompoundTable and read by later
 * writers, so that table must be written first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.MassSpectrometry.Properties;
using Agilent.MassSpectrometry.SequenceAndModProfileSelection;

using Agilent.MassSpectrometry.DataAnalysis;
using System.IO;
using System.Globalization;


namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{

  /// <summary>
  /// Extends BaseReportGenerator and writes through its inherited XmlTextWriter, query helpers such
  /// as QueryDataItemsToReport, and plot-image helpers. Where an element belongs to a compound or
  /// sequence, the writers here key it by an ItemID so the report template can join details, images
  /// and tables back to their owner.
  /// </summary>
  public class CompoundReportGenerator : BaseReportGenerator
    {
        #region Constants

        /// <summary>
        /// Half-width, in the deconvoluted spectrum's x units, placed around each matched compound
        /// mass by GetDeconvXZoomRangeForCompounds; a compound at 148000 contributes 147650 to
        /// 148350 before the configured zoom padding is added.
        /// </summary>
        public const double MatchZoom = 350.0;

        /// <summary>
        /// Light-chain search region passed to GetMostAbundant as regionToSearch, so the
        /// light-chain zoom starts from the tallest peak that PeakWithMaxAttribute finds between
        /// 20000 and 25000 on the deconvoluted x-axis.
        /// </summary>
        public const double LightChainRegionMin = 20000;
        public const double LightChainRegionMax = 25000;
        /// <summary>
        /// Heavy-chain search region, used the same way as the light-chain region but covering
        /// 45000 to 55000.
        /// </summary>
        public const double HeavyChainRegionMin = 45000;
        public const double HeavyChainRegionMax = 55000;

        /// <summary>
        /// Window searched around the most abundant peak for neighbouring sub-peaks in
        /// GetMostAbundant, from 3000 below to 5000 above its center; a top peak at 148000 is
        /// searched from 145000 to 153000.
        /// </summary>
        public const double MostAbundantSubPeakZoomSearchMinus = 3000;
        public const double MostAbundantSubPeakZoomSearchPlus = 5000;
        /// <summary>
        /// Sub-peak height cutoff as a percentage of the top peak's height; GetMostAbundant
        /// multiplies by 0.01, so a top peak of height 1000000 keeps only neighbours taller than
        /// 20000.
        /// </summary>
        public const double SubPeakZoomThreshold = 2;
        /// <summary>
        /// Margins added below the lowest and above the highest qualifying sub-peak center to form
        /// the zoom range; sub-peaks spanning 146500 to 149600 give 145500 to 150600 before the
        /// configured padding.
        /// </summary>
        public const double MostAbundantSubPeakZoomMinus = 1000;
        public const double MostAbundantSubPeakZoomPlus = 1000;

        /// <summary>
        /// Pixel width passed to the plot-image helpers for walk-up source spectra, the overlaid
        /// deconvolution chart, deconvolution zooms and walk-up user chromatograms.
        /// </summary>
        public const int PlotWidth = 1800;

        /// <summary>
        /// IsIntactProteinWalkupReport accepts a template whose name equals this, ignoring case.
        /// </summary>
        public const string IntactProteinWalkupReportName = "BioConfirmProteinCompoundReportWalkup";
        /// <summary>
        /// A template name starting with this prefix, ignoring case, also selects the walk-up
        /// layout, so a copy named BCPCR_Custom qualifies.
        /// </summary>
        public const string IntactProteinWalkupReportNamePrefix = "BCPCR";
        /// <summary>
        /// Subtype read from an XSLT 1.1 template file; a match selects the walk-up layout even
        /// when the name does not.
        /// </summary>
        public const string IntactProteinWalkupReportSubType = "WalkupIntactProtein";
        /// <summary>
        /// Name of an XSL report variable; the value "true", in any letter case, forces the protein
        /// sample table in a non-walk-up report.
        /// </summary>
        public const string WriteProteinSampleInformationTable = "WriteProteinSampleInformationTable";
        /// <summary>
        /// Name of an XSL report variable; the value "false", in any letter case, keeps
        /// unidentified compounds in the compound table even when the settings exclude their
        /// details.
        /// </summary>
        public const string ExcludeUnIdentifiedCompoundsFromCompoundTable = "ExcludeUnIdentifiedCompoundsFromCompoundTable";

        #endregion Constants

        #region Protected fields

        /// <summary>
        /// Set at the start of GenerateReportSpecialized before any writer runs. It selects the
        /// walk-up behaviour for compound details, user chromatograms, source spectrum titles and
        /// widths, profiles and target sequences.
        /// </summary>
        protected bool m_IntactProteinSpecialReport;
        /// <summary>
        /// Maps a compound ItemID to whether its Height equals the tallest peak of its MFEProtein
        /// deconvoluted source spectrum. It is rebuilt for every queried compound, including ones
        /// later filtered from the table, and the sequence writers read it to flag a whole matched
        /// group.
        /// </summary>
        protected Dictionary<int, bool> m_compoundMostAbundant;

        #endregion Protected fields

        #region Private fields

        private IPSetCompoundReportSettings m_compoundReportSettings;
        private IDataItem[] m_diSelectedAnalysis;
        private IAppState m_appState;

        #endregion Private fields

        #region Method implementations

        /// <summary>
        /// Keeps the compound-specific settings and the selection. The base class receives the app
        /// state and shared report options, and m_appState keeps its own reference for the
        /// parameter-set lookups made here.
        /// </summary>
        public CompoundReportGenerator(IAppState appState, IPSetPrintQualReportOptions generateReportSettings, IPSetCompoundReportSettings compoundReportSettings, IPSetCommonReportSettings commonReportSettings, IDataItem[] diSelectedAnalysis)
            : base(appState, generateReportSettings, commonReportSettings)
        {
            m_compoundReportSettings = compoundReportSettings;
            m_diSelectedAnalysis = diSelectedAnalysis;
            m_appState = appState;
        }

        /// <summary>
        /// Entry point: passes the analyses given to the constructor to the inherited
        /// GenerateReport.
        /// </summary>
        public void GenerateCompoundReport()
        {
            GenerateReport(m_diSelectedAnalysis);
        }

        /// <summary>
        /// Writes the Report element for the selected analyses. Each writer returns a count, and
        /// the sum stored in cnt afterwards decides whether the report is sent or a no-data
        /// exception is thrown.
        /// </summary>
        protected override void GenerateReportSpecialized(IDataItem[] selectedAnalysis)
        {
            // Decided once, before the intermediate location opens, because most writers below
            // read it.
            m_IntactProteinSpecialReport = IsIntactProteinWalkupReport();
            // Must be paired with CloseIntermediateReportLocation; the finally block below does
            // that even when a writer throws.
            OpenIntermediateReportLocation(ReportStyleType.Interactive, selectedAnalysis);

            // Assigned only at the end of the try block. A writer exception propagates after the
            // finally, so cnt is only checked after a complete write.
            int cnt = 0;
            try
            {
                XmlTextWriter.WriteStartElement("Report");

                WriteSampleInformation(selectedAnalysis);
                // The protein sample table is written for every walk-up report; otherwise it is
                // written only when the template sets this variable to "true" in any letter case.
                string writeProtInfTable = GetXSLReportVariable(WriteProteinSampleInformationTable);
                if (m_IntactProteinSpecialReport || writeProtInfTable.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                {
                    WriteProteinSampleInformation(selectedAnalysis);
                }

                // Runs before any compound detail writer. It fills m_compoundMostAbundant and
                // returns the compounds left after the unidentified filter, sorted when the table
                // is shown, and the later writers reuse that array.
                var compounds = WriteCompoundTable(selectedAnalysis);

                // A hidden table contributes nothing to cnt, although the compounds are still
                // returned and used below.
                int numOfMatchedCompounds = m_compoundReportSettings.ShowCompoundTable ? compounds.Length : 0;
                // Returns the number of queried chromatograms, or 0 when the section is off;
                // walk-up reports write the section regardless of the setting.
                int numOfChroms = WriteUserChromatograms(selectedAnalysis);

                
                int numOfComps = 0; 
                // The walk-up path ignores the compound array and builds details from the
                // compounds matched to each sequence result.
                if (m_IntactProteinSpecialReport)
                {
                    numOfComps = WriteIntactProteinCompounds(selectedAnalysis);
                   
                }
                else
                {
                    // Standard path: details follow the order of the compound table. It returns 0
                    // when no detail option is enabled or no compound has child items.
                    numOfComps  = WriteCompounds(compounds);
                    }

                // Counts every queried sequence result, although only peptide sequences produce a
                // SequenceCoverage element.
                int numOfSequences = WriteSequences(selectedAnalysis, compounds);
                int numOfProfiles = 0;
                if (m_IntactProteinSpecialReport)
                {
                    // Modification profiles are only listed in the walk-up layout. numOfProfiles
                    // does not join cnt; it only decides the profile section title.
                    numOfProfiles = WriteProfiles(selectedAnalysis, compounds);
                }

                string qualVersion = QualUtilities.GetQualVersion();

                XmlTextWriter.WriteElementString("QualVersion", qualVersion);

                // More than one selected analysis marks the report as multi-file.
                if (IsMultiFileReport(selectedAnalysis))
                {
                    XmlTextWriter.WriteElementString("MultiFileReport", "true");
                }
                else
                {
                    XmlTextWriter.WriteElementString("MultiFileReport", "false");
                }

                // Counts are written with invariant formatting, so the template reads the same
                // digits in every locale.
                XmlTextWriter.WriteElementString("NumOfCompounds", numOfComps.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("NumOfUserChroms", numOfChroms.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("NumOfSequences", numOfSequences.ToString(NumberFormatInfo.InvariantInfo));

                // The user-chromatogram title appears only when that writer counted at least one
                // chromatogram.
                if (numOfChroms > 0)
                {
                    XmlTextWriter.WriteElementString("TitleUserChromSection", Resources.TitleUserChromSection);
                }

                // An empty-section title is written only when the compound writer returned 0; any
                // positive count writes an empty string.
                XmlTextWriter.WriteElementString("TitleCompoundSection", numOfComps == 0 ? Resources.TitleCompoundSectionEmpty : String.Empty);
                // Runs after NumOfCompounds and TitleCompoundSection have been written, so it
                // changes only the cnt sum. A walk-up report whose compound writer returned 0
                // still adds 1 and is sent even when every other count is 0.
                if (m_IntactProteinSpecialReport && (numOfComps == 0))
                {
                    numOfComps++;
                }
                // The sequence title tracks numOfSequences, which includes non-peptide sequence
                // results that wrote no coverage element.
                if (numOfSequences > 0)
                {
                    XmlTextWriter.WriteElementString("TitleSequenceSection", Resources.TitleSequenceSection);
                }
                // The profile title is written only for walk-up reports, and it is empty when no
                // profile name was found.
                if (m_IntactProteinSpecialReport)
                {
                    XmlTextWriter.WriteElementString("TitleProfileSection", numOfProfiles > 0 ? Resources.TitleProfileSection : string.Empty);
                }

                // Written after the section titles. In a walk-up report with no sequence results
                // it lists unmatched targets yet returns 0.
                int numOfMatchedSequences = WriteMatchedSequences(selectedAnalysis, compounds);

                WriteDAMethod();

                // A second compound query, through QueryDataItemsToReportFilterOnlyOnAnalysis,
                // supplies the total. compounds.Length, counted after the unidentified filter,
                // supplies the shown count, so 9 kept of 12 queried reads as 9 of 12.
                IDataItem[] hiddenCompoundItems = QueryDataItemsToReportFilterOnlyOnAnalysis(selectedAnalysis, ItemGroup.CompoundGroup, ItemType.Compound);
                UserMessage msg = new UserMessage(0, String.Empty, ProgramModule.Qualitative, ReportGeneratorMessages.Showing_0_of_Total_1_Cpds, compounds.Length, hiddenCompoundItems.Length);
                XmlTextWriter.WriteElementString("HiddenCpdsMessage", msg.Message);

                // Closes the Report element opened at the top of the try block.
                XmlTextWriter.WriteEndElement();

                // numOfProfiles is left out of the sum, and numOfComps may already have been
                // raised from 0 to 1 above.
                cnt = numOfMatchedCompounds + numOfChroms + numOfComps + numOfSequences + numOfMatchedSequences;
            }
            finally
            {
                // Runs before the send below, so the intermediate document is complete when handed
                // over; it also runs when a writer throws.
                CloseIntermediateReportLocation();
            }
            // Any positive count sends the report; a total of 0 means no section held data.
            if (cnt > 0)
            {
                SendReportToReportEngine(ReportStyleType.Interactive, selectedAnalysis);
            }
            else
            {
                throw new MSDAApplicationException(new UserMessage(0, String.Empty, ProgramModule.Qualitative, ReportGeneratorMessages.NoDataSelectedForReport));
            }
        }

        /// <summary>
        /// Runs three tests in order. First, the template name equals the walk-up report name or
        /// starts with its prefix. Otherwise, for the XSLT 1.1 engine only, the template file's
        /// subtype must equal the walk-up subtype. Any other engine, or a missing .xslt file, gives
        /// false.
        /// </summary>
        protected bool IsIntactProteinWalkupReport()
        {
            string templateName = GetTemplateName(ReportStyleType.Interactive);

            if (templateName.Equals(IntactProteinWalkupReportName, StringComparison.InvariantCultureIgnoreCase)
                || templateName.StartsWith(IntactProteinWalkupReportNamePrefix, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            // The report-style parameter set supplies the engine of the available templates; only
            // XSLT 1.1 templates are opened to read a subtype.
            var appParamsReportSelection = m_appState.GetParameterSetNoValidate(QualDAMethod.ParamKeyReportStyleselection) as IPSetReportTemplateSelection;
            ReportTemplateEngine reportTemplateEngine = appParamsReportSelection.PSetAvailableReportTemplates.Engine;
            if (reportTemplateEngine != ReportTemplateEngine.XSLT_11_Engine)
            {
                return false;
            }
            // The template file is looked up in the template folder under the template name with
            // an .xslt extension.
            string templateFile = Path.Combine(GetTemplateFolder(), templateName + ".xslt");
            if (!File.Exists(templateFile))
            {
                return false;
            }

            string subTypeString;
            // Only the subtype output is compared; the returned type string is not consulted.
            string type = XSLReportEngine.GetXSLTemplateType(templateFile, out subTypeString);

            if (subTypeString.Equals(IntactProteinWalkupReportSubType, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes coverage for each sequence result in the analyses. It returns how many were
        /// queried, whether or not WriteSequence wrote an element for them.
        /// </summary>
        private int WriteSequences(IDataItem[] selectedAnalyses, IDataItem[] compounds)
        {

            IDataItem[] diSequences = QueryDataItemsToReport(selectedAnalyses, ItemGroup.SequenceGroup, ItemType.SequenceResult);

            foreach (var matchedSeq in diSequences)
            {
                WriteSequence(matchedSeq);
            }

            return diSequences.Length;
        }

        private void WriteSequence(IDataItem diSequence)
        {
            ISequenceCoverageResults sequenceResult = diSequence.InnerDataObject as ISequenceCoverageResults;

            var psSeqDef = sequenceResult.psSeqDef;
            // Only peptide sequences get a coverage element with images; every other sequence type
            // returns here without writing anything.
            if (psSeqDef.ProteinSequenceType != SequenceType.Peptide)
            {
                return;
            }

            // The viewer is loaded with this sequence result and used through IPrintSequence to
            // render EMF images chain by chain.
            SequenceViewer seqViewer = new SequenceViewer(string.Empty);
            seqViewer.SetDataForSequenceImage(diSequence);
            IPrintSequence printSeq = seqViewer;

            XmlTextWriter.WriteStartElement("SequenceCoverage");
            XmlTextWriter.WriteElementString("ItemID", diSequence.ItemID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("AnalysisID", diSequence.DataSourceID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("Title", diSequence.DisplayPreferences.Description);
            XmlTextWriter.WriteElementString("AnalysisName", AppState.GetDataItem(diSequence.DataSourceID).DisplayPreferences.Description);
            XmlTextWriter.WriteElementString("SequenceName", psSeqDef.Name);
            XmlTextWriter.WriteElementString("SequenceCombinedName", psSeqDef.CombinedName);
            XmlTextWriter.WriteElementString("SequenceFileName", psSeqDef.FileLocation);
            XmlTextWriter.WriteElementString("ProteinFormula", psSeqDef.ProteinFormula);
            XmlTextWriter.WriteElementString("MonoMass", ValueString(psSeqDef.MonoisotopicMass, DataValueType.Mass, DataUnit.Mass));
            XmlTextWriter.WriteElementString("AverageMass", ValueString(psSeqDef.AverageMass, DataValueType.Mass, DataUnit.Mass));
            XmlTextWriter.WriteElementString("SequenceType", BaseUtilities.GetEnumString(sequenceResult.psSeqDef.ProteinSequenceType, true));
            XmlTextWriter.WriteElementString("Coverage", sequenceResult.percentageCoverage.ToString(NumberFormatInfo.InvariantInfo));
            // Joins the reagents with commas and no trailing separator: reagents A, B and C give
            // "A,B,C", a single reagent gives just its name, and none gives an empty element.
            string reagentAccumlation = "";
            int reagentIndex;
            for (reagentIndex = 0; reagentIndex < psSeqDef.Reagents.Count; reagentIndex++)
            {
                reagentAccumlation += psSeqDef.Reagents[reagentIndex];
                if (reagentIndex < psSeqDef.Reagents.Count - 1)
                {
                    reagentAccumlation += ",";
                }
            }
            XmlTextWriter.WriteElementString("Reagents", reagentAccumlation);
            XmlTextWriter.WriteElementString("MissedCleavages", psSeqDef.MissedCleavage.ToString(NumberFormatInfo.InvariantInfo));
            string chainName;
            int chainCnt;
            string[] emfs;
            int zoomCnt;
            // For each chain, GenerateEMF writes several image files into the temporary report
            // location. Each file becomes a SequenceImage whose ImageID is its position within
            // that chain, restarting at 0 for the next chain.
            for (chainCnt = 0; chainCnt < psSeqDef.Chains.Count; chainCnt++)
            {
                emfs = printSeq.GenerateEMF(m_tempReportLocation, chainCnt, 3);
                for (zoomCnt = 0; zoomCnt < emfs.Length; zoomCnt++)
                {
                    // Only the first image of a chain carries the chain name, so the name appears
                    // once per chain. Chains H and L with two images each give (H,0), (empty,1),
                    // (L,0), (empty,1).
                    if (zoomCnt == 0)
                    {
                        chainName = psSeqDef.Chains[chainCnt];
                    }
                    else
                    {
                        chainName = "";
                    }
                    WriteSeqImageFile(emfs[zoomCnt], diSequence.ItemID, chainName, diSequence.DataSourceID, zoomCnt);
                }
            }

            XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one SequenceImage element. ItemID and AnalysisID tie it to its SequenceCoverage
        /// parent, and ImageID orders the images within a chain.
        /// </summary>
        private void WriteSeqImageFile(string fileName, int itemID, string chainName, int analysisID, int imageID)
        {
            XmlTextWriter.WriteStartElement("SequenceImage");

            XmlTextWriter.WriteElementString("File", fileName);
            XmlTextWriter.WriteElementString("Chain", chainName);

            XmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("AnalysisID", analysisID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("ImageID", imageID.ToString(NumberFormatInfo.InvariantInfo));

            XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Lists each distinct modification profile name referenced by the target sequences, taken
        /// from the method or the worklist according to the matching-source setting, and returns
        /// how many were written. Any other source writes an empty table and returns 0.
        /// </summary>
        private int WriteProfiles(IDataItem[] selectedAnalyses, IDataItem[] compounds)
        {

            XmlTextWriter.WriteStartElement("ModificationProfileTable");
            // Shared by both gatherers, which add a name only if it is not already present, so
            // names keep their first-seen order.
            List<string> profileNames = new List<string>();

            IPSetMatchingSource matchingSource = m_appState.GetParameterSet(QualDAMethod.ParamKeySequenceMatching_Source) as IPSetMatchingSource;
            if (matchingSource.Source == MatchSource.Method)
            {
                GetProfilesFromMethod(profileNames);
            }
            else if (matchingSource.Source == MatchSource.Worklist)
            {
                GetProfilesFromWorklist(selectedAnalyses, profileNames);
            }

            foreach (string profileName in profileNames)
            {
                XmlTextWriter.WriteElementString("ProfileName", profileName);
            }

            XmlTextWriter.WriteEndElement();

            return profileNames.Count;
        }

        /// <summary>
        /// For each method sequence, peptides use their protein-digest profile ids and proteins use
        /// their protein profile ids; other sequence types are skipped. Ids that do not parse as
        /// GUIDs, and ids with no profile in the chemistry dictionary, are ignored.
        /// </summary>
        private void GetProfilesFromMethod(List<string> profileNames)
        {
            IChemDataDictionary chemDataDictionary = ChemDataDictionaryStore.Dictionary;
            IPSetSequenceList psList = m_appState.GetParameterSet(QualDAMethod.ParamKeySequenceMatching_Sequences) as IPSetSequenceList;
            // With no sequence list in the method, profileNames is left unchanged.
            if (psList == null)
            {
                return;
            }
            var seqList = psList.GetSequenceDefinitions<PSetSequenceDefinition>();
            foreach (var seq in seqList)
            {
                IEnumerable<string> modProfileIds;
                if (seq.ProteinSequenceType == SequenceType.Peptide)
                {
                    modProfileIds = seq.VariableModificationProfilesProteinDigest;
                }
                else if (seq.ProteinSequenceType == SequenceType.Protein)
                {
                    modProfileIds = seq.VariableModificationProfilesProtein;
                }
                else
                {
                    continue;
                }

                foreach (string id in modProfileIds)
                {
                    Guid modId;
                    // Guid.TryParse rejects malformed ids without throwing, so one bad id only
                    // skips itself.
                    if (Guid.TryParse(id, out modId))
                    {
                        IModificationProfile modProfile = chemDataDictionary.GetModificationProfile(modId);
                        if (modProfile != null
                            && !profileNames.Contains(modProfile.ModificationProfileName))
                        {
                            profileNames.Add(modProfile.ModificationProfileName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each analysis, reads the matching strings stored in its worklist data and skips
        /// strings that parse entirely as masses. The rest are converted into sequence and profile
        /// identifiers, and each profile is looked up by name.
        /// </summary>
        private void GetProfilesFromWorklist(IDataItem[] selectedAnalyses, List<string> profileNames)
        {
            IChemDataDictionary chemDataDictionary = ChemDataDictionaryStore.Dictionary;
            // Passed by ref to the converter for every string; the loop below reads
            // modProfileIdentifierList as the converter leaves it.
            List<SequenceIdentifier> seqIdentifierList = null;
            List<ModificationProfileIdentifier> modProfileIdentifierList = null;

            foreach (var diSelectedAnalysis in selectedAnalyses)
            {
                IAnalysis analysis = diSelectedAnalysis.DataObj as IAnalysis;
                // Strings come from the four worklist prefixes in GetMatchInfoFromWorklist; empty
                // entries are skipped below.
                var matchInfo = GetMatchInfoFromWorklist(analysis);
                foreach (var matchInfoString in matchInfo)
                {
                    if (!string.IsNullOrEmpty(matchInfoString))
                    {
                        List<double> masses;
                        // A string like "1500.5,2300" parses completely as masses and names no
                        // profiles; any unparsable token sends the string to the converter
                        // instead.
                        if (TryParseMassesFromMatchingInfo(matchInfoString, out masses))
                        {
                            continue;
                            // this means the worklist used masses, not sequences
                        }

                        Converters.ConvertFromString(matchInfoString, ref seqIdentifierList, ref modProfileIdentifierList);
                        foreach (var profile in modProfileIdentifierList)
                        {
                            IModificationProfile modProfile = chemDataDictionary.GetModificationProfile(profile.Name);
                            if (modProfile != null
                                && !profileNames.Contains(modProfile.ModificationProfileName))
                            {
                                profileNames.Add(modProfile.ModificationProfileName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the UserChromatograms element, or writes nothing and returns 0 when user
        /// chromatograms are off and the report is not walk-up. The return is the number queried,
        /// so chromatograms skipped by the walk-up filter still count.
        /// </summary>
        private int WriteUserChromatograms(IDataItem[] selectedAnalysis)
        {
            if (!m_compoundReportSettings.ShowUserChromatograms && !m_IntactProteinSpecialReport)
            {
                return 0;
            }

            IDataItem[] diChromatograms = QueryDataItemsToReport(selectedAnalysis, ItemGroup.Chromatograms_RawData, ItemType.Chromatogram);

            XmlTextWriter.WriteStartElement("UserChromatograms");
            for (int cnt = 0; cnt < diChromatograms.Length; cnt++)
            {
                // The standard report passes 0 as the width; the walk-up report passes PlotWidth.
                int yZoomedChromatogramsWidth = 0;
                if (m_IntactProteinSpecialReport)
                {
                    IChromatogram chrom = diChromatograms[cnt].DataObj as IChromatogram;
                    // Walk-up reports skip chromatograms without a description, then keep only TIC
                    // chromatograms and UV chromatograms from the listed detector types.
                    if (chrom == null || chrom.Description == null)
                    {
                        continue;
                    }

                    IChromDescription chromDescription = chrom.Description;
                    if ((chromDescription.ChromType != ChromType.TotalIon) && !IsUVChromatogram(chromDescription))
                    {
                        continue;
                    }
                    yZoomedChromatogramsWidth = PlotWidth;
                }
                WriteChromatogram(diChromatograms[cnt], true, false, null,  yZoomedChromatogramsWidth);
            }

            XmlTextWriter.WriteEndElement();

            return diChromatograms.Length;
        }

        /// <summary>
        /// True only for a profile or signal-processed UV chromatogram whose data source is an
        /// acquisition source of one of the six listed device types. Any other chromatogram type, a
        /// non-acquisition source or another device type gives false.
        /// </summary>
        protected static bool IsUVChromatogram(IChromDescription chromDescription)
        {
            if (chromDescription.ChromType != ChromType.ProfileUV
                && chromDescription.ChromType != ChromType.SignalProcessedUV)
            {
                return false;
            }

            IAcqDataSource acqDataSource = chromDescription.DataSource as IAcqDataSource;
            if (acqDataSource == null)
            {
                return false;
            }
            switch (acqDataSource.DeviceType)
            {
                case DeviceType.VWD:
                case DeviceType.DAD:
                case DeviceType.MWD:
                case DeviceType.FLD:
                case DeviceType.MultiChannel:
                case DeviceType.AUX:
                    {
                        return true;
                    }
            }
            return false;
        }

		/// <summary>
		/// Queries the reportable compounds and records the most-abundant flag for each. It drops
		/// unidentified compounds when both the settings and the template allow, then sorts and
		/// writes the table if it is shown. The returned array is what the rest of the report uses.
		/// </summary>
		private IDataItem[] WriteCompoundTable(IDataItem[] selectedAnalysis)
		{
            IDataItem[] compounds = QueryDataItemsToReport(selectedAnalysis, ItemGroup.CompoundGroup, ItemType.Compound);

			// Rebuilt for every report and filled before the filter, so compounds removed from the
			// table still have an entry. Dictionary.Add throws if two queried compounds share an
			// ItemID.
			m_compoundMostAbundant = new Dictionary<int, bool>();

            foreach (var compoundItem in compounds)
            {
                double highestPeakHeight;
                // Only the tallest peak height is used here. It stays 0 unless the source spectrum
                // was mined by MFEProtein and has a peak.
                GetDeconvolutedSpectrum(compoundItem.ItemID, out highestPeakHeight);
                bool isMostAbundant = false;
                if (highestPeakHeight > 0)
                {
                    var compound = compoundItem.DataObj as ICompound;
                    // Uses an exact double comparison: with a tallest deconvoluted peak of 520000,
                    // a compound of height 520000 is flagged and one of 480000 is not.
                    if (compound.Height == highestPeakHeight)
                    {
                        isMostAbundant = true;
                    }
                }
                m_compoundMostAbundant.Add(compoundItem.ItemID, isMostAbundant);
            }

            // Filtering needs both the exclusion setting and a template variable other than
            // "false". Details of unidentified compounds are still left out by
            // AreCompoundDetailsExcluded, which checks only the setting.
            string excludeCompoundsFromCompoundTableString = GetXSLReportVariable(ExcludeUnIdentifiedCompoundsFromCompoundTable);
            if (m_compoundReportSettings.ExcludeUnIdentifiedCompoundsDetails
                && !excludeCompoundsFromCompoundTableString.Equals("false", StringComparison.InvariantCultureIgnoreCase))
            {
                var filteredCompounds = new List<IDataItem>();
                for (int cnt = 0; cnt < compounds.Length; cnt++)
                {
                    if (IsCompoundIdentified(compounds[cnt]))
                    {
                        filteredCompounds.Add(compounds[cnt]);
                    }
                }
                compounds = filteredCompounds.ToArray();
            }

            if (!m_compoundReportSettings.ShowCompoundTable)
            {
                // With the table hidden, the filtered compounds are returned unsorted and no
                // CompoundTable element is written.
                return compounds; // to get count of compounds in compounds that are shown
            }

            SortDirection sortDirection;
            if (m_compoundReportSettings.SortIncreasing)
            {
                sortDirection = SortDirection.Ascending;
            }
            else
            {
                sortDirection = SortDirection.Descending;
            }

            // Sorts in place by the configured column and direction; this order is also the order
            // in which WriteCompounds writes the CompoundDetails.
            IComparer<IDataItem> comparer = new DataItemComparer(m_compoundReportSettings.SortCpdTableBy, sortDirection);
            Array.Sort(compounds, comparer);

            WriteDataItemsInXML(compounds, "CompoundTable");

            return compounds;
        }

        /// <summary>
        /// Writes one row per compound of a matched group, keyed by the parent compound's ItemID. A
        /// first pass sets mostAbundant if any compound in the group is flagged in
        /// m_compoundMostAbundant, so every row carries the same group flag; compounds absent from
        /// the map count as not flagged.
        /// </summary>
        private bool WriteSequenceCompoundTable(int parentCompoundID, IEnumerable<IDataItem> dataItems)
        {
            XmlTextWriter.WriteStartElement("SequenceCompoundTable");

            bool mostAbundant = false;
            foreach (var dataItem in dataItems)
            {
                // ContainsKey guards compounds that the compound table query did not return, such
                // as ones GetCompoundsForMatch finds across the whole data source.
                if (m_compoundMostAbundant.ContainsKey(dataItem.ItemID)
                    && m_compoundMostAbundant[dataItem.ItemID])
                {
                    mostAbundant = true;
                    break;
                }
            }

            foreach (var dataItem in dataItems)
            {
                Dictionary<string, string> customXmlElements = new Dictionary<string, string>();
                customXmlElements.Add("ItemID", parentCompoundID.ToString(NumberFormatInfo.InvariantInfo));
                customXmlElements.Add("SequenceCompoundItemID", dataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                customXmlElements.Add("MostAbundantPeakGroup", mostAbundant.ToString(NumberFormatInfo.InvariantInfo));
                // DataObj must implement both attribute interfaces; the custom elements are merged
                // into the row.
                ComplexType complexType = ResultAttributesToComplexType((IResultAttributeDefinitions)dataItem.DataObj, (IResultAttributes)dataItem.DataObj, customXmlElements);
                complexType.WriteToXml(XmlTextWriter);
            }

            XmlTextWriter.WriteEndElement();

            return mostAbundant;
        }

        /// <summary>
        /// Finds the source spectrum named by the compound's SourceSpectraIdString attribute and
        /// returns the first mass spectrum with that Id, or null. highestDeconvPeakHeight becomes
        /// the tallest peak height only for an MFEProtein spectrum with at least one peak;
        /// otherwise it stays 0.
        /// </summary>
        private IDataItem GetDeconvolutedSpectrum(int compoundItemID, out double highestDeconvPeakHeight)
        {
            highestDeconvPeakHeight = 0;
            string sourceSpecIdString = AppState.GetAttributeValue(compoundItemID, DataItemXMLAttrs.SourceSpectraIdString);
            IDataItemQueryGenerator query = new DataItemQueryBuilder();
            query.AddCondition(DataItemXMLAttrs.Id, CompareOptions.Equal, sourceSpecIdString);
            query.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.Equal, ItemType.MassSpectrum);
            IDataItem[] diDeconvSpectra = AppState.QueryForDataItems(query);
            if (diDeconvSpectra.Length > 0)
            {
                IMassSpectrum deconvSpec = diDeconvSpectra[0].InnerDataObject as IMassSpectrum;
                if (deconvSpec != null && deconvSpec.Description.CpdMiningAlgorithm == CpdMiningAlgorithm.MFEProtein)
                {
                    IMassSpectrum massSpectrum = diDeconvSpectra[0].InnerDataObject as IMassSpectrum;
                    // Asks for the single most positive peak by height; an empty peak list yields
                    // no index, so the height stays 0.
                    var largestPeakIndexes = massSpectrum.PeakList.MostSignificantPeaks(ResultAttribute.Height, SignificantPeaks.MostPositive, 1);
                    if (largestPeakIndexes.Count > 0)
                    {
                        var peak = massSpectrum.PeakList.PeakWithID(largestPeakIndexes[0]);
                        if (peak != null)
                        {
                            highestDeconvPeakHeight = peak.Height;
                        }
                    }
                }
                // The spectrum item is returned whichever algorithm mined it; only the height
                // depends on MFEProtein.
                return diDeconvSpectra[0];
            }
            return null;
        }

        /// <summary>
        /// Walk-up layout: writes one CompoundDetails per matched compound of each non-peptide
        /// sequence. The overlaid and source spectra go only into the first one written, and the
        /// graphics only into the last compound written of each sequence.
        /// </summary>
        private int WriteIntactProteinCompounds(IDataItem[] selectedAnalyses)
        {
            // Everything below, including the placeholder compound, is written inside one
            // Compounds element.
            XmlTextWriter.WriteStartElement("Compounds");
            int totalCpdChildren = 0;
            int dataItemsWritten = 0;
            // Passed by ref through every WriteCompound call across all sequences, so only the
            // first compound actually written emits the overlaid and source spectra.
            bool sourceSpectraWritten = false;

            // The loop skips peptide results and items that are not coverage results; only the
            // rest contribute compounds.
            IDataItem[] matchedSeqs = QueryDataItemsToReport(selectedAnalyses, ItemGroup.SequenceGroup, ItemType.SequenceResult);
            if (matchedSeqs.Length > 0)
            {
                int totalMatchedCompounds = 0;
                foreach (var matchedSeq in matchedSeqs)
                {
                    ISequenceCoverageResults sequenceResult = matchedSeq.DataObj as ISequenceCoverageResults;
                    if ((sequenceResult != null) && (sequenceResult.psSeqDef.ProteinSequenceType != SequenceType.Peptide))
                    {
                        var matchedCompoundList = GetCompoundsForMatch(matchedSeq);
                        // compoundCnt is 1-based, and lastWrittenCnt is the last non-excluded
                        // index plus one. For three compounds whose third is excluded,
                        // FindLastIndex gives 1 and the second compound draws the graphics; if all
                        // are excluded it gives -1, so none does.
                        int compoundCnt = 0;
                        // Compounds whose details are left out cannot hold the graphics.
                        int lastWrittenCnt = matchedCompoundList.FindLastIndex(compound => !AreCompoundDetailsExcluded(compound)) + 1;

                        // Counts matched compounds whether or not their details are excluded, so
                        // the placeholder below appears only when no non-peptide sequence matched
                        // any compound.
                        totalMatchedCompounds += matchedCompoundList.Count;
                        foreach (var matchedCompound in matchedCompoundList)
                        {
                            compoundCnt++;
                            // The graphics cover all compounds matched to the sequence, so they
                            // are drawn once per sequence, on the last compound written.
                            bool writeCompoundGraphics = (compoundCnt == lastWrittenCnt);
                            WriteCompound(matchedCompound, writeCompoundGraphics, matchedCompoundList, selectedAnalyses, ref sourceSpectraWritten,
                                ref totalCpdChildren, ref dataItemsWritten);
                        }
                    }
                }

                if (totalMatchedCompounds == 0)
                {
                    // The placeholder keeps the overlaid chart and source spectra in the report
                    // when the sequences matched nothing.
                    WriteEmptyCompound(selectedAnalyses);
                }
            }
            else
            {
                // The same placeholder is written when there are no sequence results at all.
                WriteEmptyCompound(selectedAnalyses);
            }

            XmlTextWriter.WriteEndElement();

            // dataItemsWritten counts the spectra, chromatograms and deconvolution zooms written
            // by WriteCompound. The placeholder adds nothing, so a report with only the
            // placeholder sets IncludeTitle to False and returns 0.
            if (dataItemsWritten <= 0)
            {
                AddToCustomOptions("IncludeTitle", "False");
                return 0;
            }

            AddToCustomOptions("IncludeTitle", "True");

            return dataItemsWritten;
        }

        /// <summary>
        /// Writes one CompoundDetails for the walk-up layout; excluded compounds write nothing.
        /// Both ref counters accumulate across the caller's loop, and sourceSpectraWritten switches
        /// to true after the first compound written, so the shared spectra appear once.
        /// </summary>
        private void WriteCompound(IDataItem compoundItem, bool writeCompoundGraphics, List<IDataItem> matchedCompounds, IDataItem[] selectedAnalyses, ref bool sourceSpectraWritten, ref int totalCpdChildren, ref int totalDataItemsWritten)
        {
            if (AreCompoundDetailsExcluded(compoundItem))
            {
                return;
            }

            XmlTextWriter.WriteStartElement("CompoundDetails");

            int cpdReportID = compoundItem.ItemID;

            XmlTextWriter.WriteElementString("ItemID", cpdReportID.ToString(NumberFormatInfo.InvariantInfo));
            if (!sourceSpectraWritten)
            {
                WriteAllSourceSpectra(cpdReportID, selectedAnalyses); // overlaid deconvolution chart
                // Passes allSpectra as true, so every deconvoluted source spectrum of the analyses
                // is written with its parent spectrum and zoom images, all keyed to this compound.
                totalDataItemsWritten += WriteSourceDeconvSpectra(cpdReportID, selectedAnalyses, true);
                sourceSpectraWritten = true;
            }

            // The children hold the compound's chromatograms and spectra, which are used below.
            List<IDataItem> cpdChildren = AppState.GetChildDataItems(cpdReportID);
            totalCpdChildren += cpdChildren.Count;
            ICompound cpd = compoundItem.DataObj as ICompound;

            // Group-level graphics for the whole matched list, written once per sequence on the
            // compound the caller chose.
            if (writeCompoundGraphics)
            {
                WriteSequenceCompoundTable(cpdReportID, matchedCompounds);
                bool hasAllIonsResults;
                // Inside, the similarity curve is skipped for walk-up reports.
                totalDataItemsWritten += WriteCompoundChromatograms(compoundItem, cpdChildren, out hasAllIonsResults);
                totalDataItemsWritten += WriteDeconvSpectra(cpdReportID, matchedCompounds);
            }

            ExportStructureInformation(compoundItem);

            // For these algorithms, the library match is a child mass spectrum of the library type
            // or one carrying a spectral library search result. The loop does not stop early, so
            // the last such child wins: a child A with a search result followed by a child B of
            // library type exports B.
            if (cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.MFEProteinDecon
                || cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.Spectral
                || cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.Spectral_MBF)
            {
                IDataItem diLibraryMatchSpec = null;
                foreach (var cpdChild in cpdChildren)
                {
                    if (cpdChild.ItemType == ItemType.MassSpectrum)
                    {
                        ISpectrum childSpec = cpdChild.InnerDataObject as ISpectrum;
                        if (childSpec != null)
                        {
                            if (childSpec.Description.SpecType == SpecType.MFEMetSted_Library)
                            {
                                diLibraryMatchSpec = cpdChild;
                            }
                            else
                            {
                                var fxData = childSpec as IFXData;
                                if (fxData != null)
                                {
                                    var result = fxData.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult));
                                    if (result != null)
                                    {
                                        diLibraryMatchSpec = cpdChild;
                                    }
                                }
                            }
                        }
                    }
                }
                if (diLibraryMatchSpec != null)
                {
                    ExportLibrarySpectrum(diLibraryMatchSpec, m_compoundReportSettings.ShowLibrarySpectrum, m_compoundReportSettings.ShowDifferenceSpectrum);
                }
            }

            // The remaining tables each decide, from the settings and the compound's results,
            // whether to write anything.
            WritePredictedIsotopeTable(cpd, cpdReportID);
            WriteDbSearchTable(compoundItem, "ItemID", cpdReportID);
            ComplexType complexType = GetFormulaCalculatorResults(cpdChildren);
            if (complexType != null)
            {
                complexType.AddForeignKey("ItemID", cpdReportID.ToString(NumberFormatInfo.InvariantInfo));
                complexType.WriteToXml(XmlTextWriter);
            }
            WriteLibrarySearchResults(compoundItem, m_compoundReportSettings.ShowLibrarySpectrum, m_compoundReportSettings.ShowDifferenceSpectrum);
            WriteCombinedIDResultsTable(compoundItem, "ItemID", cpdReportID);

            XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a CompoundDetails with the fixed ItemID 1, so the overlaid chart and source
        /// spectra have a parent to join to when no compound matched. The spectrum count from
        /// WriteSourceDeconvSpectra is discarded.
        /// </summary>
        private void WriteEmptyCompound(IDataItem[] selectedAnalyses)
        {
            XmlTextWriter.WriteStartElement("CompoundDetails");

            XmlTextWriter.WriteElementString("ItemID", 1.ToString(NumberFormatInfo.InvariantInfo));

            WriteAllSourceSpectra(1, selectedAnalyses); // overlaid deconvolution chart
            WriteSourceDeconvSpectra(1, selectedAnalyses, true);

            XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Standard layout: writes one CompoundDetails per compound that is not excluded, in the
        /// order returned by WriteCompoundTable. Each holds source spectra, chromatograms, spectra,
        /// an optional fragment table, a library spectrum chosen by mining algorithm, and result
        /// tables.
        /// </summary>
        private int WriteCompounds(IDataItem[] compounds)
        {

            XmlTextWriter.WriteStartElement("Compounds");
            // Compared with each compound's source spectrum id, so a shared source spectrum is
            // written again only when the id changes: ids S1, S1, S2, S1 write it for the first,
            // third and fourth compounds.
            string lastReferenceID = "";
            int totalDataItemsWritten = 0;
            // A running id shared across all compounds. WriteCompoundSpectra advances it for each
            // MS or MS/MS spectrum written, so those ids stay unique within the report.
            int specID = 1;
            int totalCpdChildren = 0;
            for (int cnt = 0; cnt < compounds.Length; cnt++)
            {
                if (AreCompoundDetailsExcluded(compounds[cnt]))
                {
                    continue;
                }
                XmlTextWriter.WriteStartElement("CompoundDetails");
                XmlTextWriter.WriteElementString("ItemID", compounds[cnt].ItemID.ToString(NumberFormatInfo.InvariantInfo));
                string sourceSpectrumId = AppState.GetAttributeValue(compounds[cnt].ItemID, DataItemXMLAttrs.SourceSpectraIdString);

                if (lastReferenceID != sourceSpectrumId)
                {
                    // Source spectra count toward totalDataItemsWritten and are keyed to the
                    // compound that first needed them.
                    totalDataItemsWritten += WriteSourceSpectra(sourceSpectrumId, compounds[cnt].ItemID);
                    lastReferenceID = sourceSpectrumId;
                }

                List<IDataItem> cpdChildren = AppState.GetChildDataItems(compounds[cnt].ItemID);
                totalCpdChildren += cpdChildren.Count;

                bool hasAllIonsResults = false;
                // Also reports whether any child chromatogram is an All Ions extraction, which
                // decides the fragment table below.
                totalDataItemsWritten += WriteCompoundChromatograms(compounds[cnt], cpdChildren, out hasAllIonsResults);
                ICompound cpd = compounds[cnt].InnerDataObject as ICompound;
                int cpdReportID = compounds[cnt].ItemID;
                totalDataItemsWritten += WriteCompoundSpectra(cpd, cpdReportID, cpdChildren, ref specID);

                if (hasAllIonsResults)
                {
                    WriteFragmentIonsTable(compounds[cnt], "ItemID", compounds[cnt].ItemID);
                }

                ExportStructureInformation(compounds[cnt]);

                // Uses the same library-spectrum search as the walk-up path: the last child that
                // is a library-type spectrum or carries a spectral library search result is
                // exported.
                if (cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.MFEProteinDecon
                    || cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.Spectral
                    || cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.Spectral_MBF)
                {
                    IDataItem diLibraryMatchSpec = null;
                    foreach (var cpdChild in cpdChildren)
                    {
                        if (cpdChild.ItemType == ItemType.MassSpectrum)
                        {
                            ISpectrum childSpec = cpdChild.InnerDataObject as ISpectrum;
                            if (childSpec != null)
                            {
                                if (childSpec.Description.SpecType == SpecType.MFEMetSted_Library)
                                {
                                    diLibraryMatchSpec = cpdChild;
                                }
                                else
                                {
                                    var fxData = childSpec as IFXData;
                                    if (fxData != null)
                                    {
                                        var result = fxData.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult));
                                        if (result != null)
                                        {
                                            diLibraryMatchSpec = cpdChild;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (diLibraryMatchSpec != null)
                    {
                        ExportLibrarySpectrum(diLibraryMatchSpec, m_compoundReportSettings.ShowLibrarySpectrum, m_compoundReportSettings.ShowDifferenceSpectrum);
                    }
                }
                else if (cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.MFE || cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.Classic)
                {
                    // MFE and Classic compounds hold the library result on the compound itself.
                    // The best hit's collision energy is matched against MS2 children that also
                    // have a library search result.
                    IDataItem diLibraryMatchSpec = null;
                    IResult result = cpd.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult));
                    ISpectralLibrarySearchResult sRes = result as ISpectralLibrarySearchResult;
                    if (sRes != null)
                    {
                        ISpectralLibrarySearchHit bestHit = sRes.GetBest();
                        if (bestHit != null)
                        {
                            ISpectrum spec = bestHit.LibrarySpectrum;
                            // The library spectrum is cast to IMassSpectrum to read its collision
                            // energy.
                            double cE = (spec as IMassSpectrum).Description.MSDetails.CollisionEnergy;
                            double delta = double.MaxValue;
                            // Chooses the MS2 child with the smallest collision energy difference
                            // from the library hit, whether its energy is lower or higher.
                            foreach (var cpdChild in cpdChildren)
                            {
                                if (cpdChild.ItemType == ItemType.MassSpectrum)
                                {
                                    IMassSpectrum childSpec = cpdChild.InnerDataObject as IMassSpectrum;
                                    if (childSpec != null && childSpec.Description.MSDetails.MSStage == 2) // Match MS2 spectra to library summary
                                    {
                                        var fxData = childSpec as IFXData;
                                        if (fxData != null)
                                        {
                                            var resultM = fxData.ResultList.ResultOfType(typeof(ISpectralLibrarySearchResult));
                                            if (resultM != null)
                                            {
                                                // The strict < keeps the earlier child on ties. With
                                                // a hit at 20 and children at 10, 25 and 30, the
                                                // differences are 10, 5 and 10, so the child at 25
                                                // is picked.
                                                double dM = Math.Abs(childSpec.Description.MSDetails.CollisionEnergy - cE);
                                                if (diLibraryMatchSpec == null)
                                                {
                                                    delta = dM;
                                                    diLibraryMatchSpec = cpdChild;
                                                }
                                                else if (dM < delta)
                                                {
                                                    delta = dM;
                                                    diLibraryMatchSpec = cpdChild;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (diLibraryMatchSpec != null)
                    {
                        ExportLibrarySpectrum(diLibraryMatchSpec, m_compoundReportSettings.ShowLibrarySpectrum, m_compoundReportSettings.ShowDifferenceSpectrum);
                    }
                }
                else if (cpd.CpdMiningAlgorithm == CpdMiningAlgorithm.BBCid)
                {
                    // For BBCid compounds, the first child that is a mass spectrum is exported,
                    // with no search-result check.
                    var libResult = cpdChildren.Where(childItem => (childItem.ItemType == ItemType.MassSpectrum)
                                                                && ((childItem.InnerDataObject as IMassSpectrum) != null));
                    if (libResult.Any())
                    {
                        ExportLibrarySpectrum(libResult.First(), m_compoundReportSettings.ShowLibrarySpectrum, m_compoundReportSettings.ShowDifferenceSpectrum);
                    }
                }
                WritePredictedIsotopeTable(cpd, cpdReportID);
                WriteDbSearchTable(compounds[cnt], "ItemID", cpdReportID);
                ComplexType complexType = GetFormulaCalculatorResults(cpdChildren);
                if (complexType != null)
                {
                    complexType.AddForeignKey("ItemID", cpdReportID.ToString(NumberFormatInfo.InvariantInfo));
                    complexType.WriteToXml(XmlTextWriter);
                }
                WriteLibrarySearchResults(compounds[cnt], m_compoundReportSettings.ShowLibrarySpectrum, m_compoundReportSettings.ShowDifferenceSpectrum);
                WriteCombinedIDResultsTable(compounds[cnt], "ItemID", cpdReportID);

                XmlTextWriter.WriteEndElement();
            }

            XmlTextWriter.WriteEndElement();

            // The section counts only when at least one detail option is on and the compounds had
            // child items in total. Otherwise IncludeTitle is set to False and 0 is returned, even
            // though CompoundDetails elements were written.
            if (!(m_compoundReportSettings.ShowCpdChroms 
                  || m_compoundReportSettings.ShowFullMSMSSpectrum 
                  || m_compoundReportSettings.ShowFullMSSpectrum 
                  || m_compoundReportSettings.ShowMSMSPeakTable 
                  || m_compoundReportSettings.ShowMSPeakTable 
                  || m_compoundReportSettings.ShowPredictedIsotopeTable 
                  || m_compoundReportSettings.ShowZoomedInMSSpectrum) || totalCpdChildren <= 0)
            {
                AddToCustomOptions("IncludeTitle", "False");
                return 0;
            }

            AddToCustomOptions("IncludeTitle", "True");

            return totalDataItemsWritten;
        }

        /// <summary>
        /// Reads IsIdentified from the compound behind the data item.
        /// </summary>
        private bool IsCompoundIdentified(IDataItem cpdDataItem)
        {
            ICompound cpd = cpdDataItem.InnerDataObject as ICompound;
            return cpd.IsIdentified;
        }

        /// <summary>
        /// True when the settings leave the details of unidentified compounds out and this one is.
        /// </summary>
        private bool AreCompoundDetailsExcluded(IDataItem cpdDataItem)
        {
            // Checks only the setting; the template variable that can keep unidentified compounds
            // in the table does not affect this.
            return m_compoundReportSettings.ExcludeUnIdentifiedCompoundsDetails && !IsCompoundIdentified(cpdDataItem);
        }

        /// <summary>
        /// Writes a PlotImage for the similarity curve when the image helper returns a non-empty
        /// file name. The title comes from the curve item the helper reports, or is empty when none
        /// is returned.
        /// </summary>
        protected void WriteSimilarityCurveInCompoundReport(IDataItem plotItem, ExportedImageType imageType, Dictionary<string, string> extraElementsToWrite)
        {
            IDataItem similarityCurveItem = null;
            string imageFileName = CreateSimilarityCurvePlotImageFile(plotItem, imageType, false, null, 0, true, out similarityCurveItem);
            if (imageFileName != String.Empty)
            {
                XmlTextWriter.WriteStartElement("PlotImage");
                XmlTextWriter.WriteElementString("ItemID", plotItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));

                if (similarityCurveItem != null)
                {
                    IFXData fxData = similarityCurveItem.DataObj as IFXData;
                    XmlTextWriter.WriteElementString("Title", fxData.Title);
                }
                else
                {
                    XmlTextWriter.WriteElementString("Title", String.Empty);
                }
                XmlTextWriter.WriteElementString("File", imageFileName);
                XmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Finds mass spectra with the given Id and writes the first; when its parent item is
        /// itself a mass spectrum, the parent is written first. Returns the number of
        /// SourceSpectrum elements written, from 0 to 2.
        /// </summary>
        private int WriteSourceSpectra(string sourceSpectrumId, int cpdId)
        {
            IDataItemQueryGenerator query = new DataItemQueryBuilder();
            query.AddCondition(DataItemXMLAttrs.Id, CompareOptions.Equal, sourceSpectrumId);
            query.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.Equal, ItemType.MassSpectrum);

            IDataItem[] diSourceSpectra = AppState.QueryForDataItems(query);

            if (diSourceSpectra.Length <= 0)
            {
                return 0;
            }

            int spectraCnt = 0;
            // A parent of any type other than mass spectrum is not written.
            IDataItem parentItem = AppState.GetDataItem(diSourceSpectra[0].ParentID);
            if (parentItem.ItemType == ItemType.MassSpectrum)
            {
                spectraCnt += WriteSourceSpectrum(parentItem, cpdId);
            }
            spectraCnt += WriteSourceSpectrum(diSourceSpectra[0], cpdId);

            return spectraCnt;
        }

        /// <summary>
        /// Writes one OverlaidDeconvSpectrum drawing all MFEProtein deconvolution source spectra of
        /// the analyses together, or writes nothing when none qualify.
        /// </summary>
        private void WriteAllSourceSpectra(int compoundID, IDataItem[] selectedAnalyses)
        {
            IDataItemQueryGenerator query = new DataItemQueryBuilder();
            query.AddCondition(DataItemXMLAttrs.Group, CompareOptions.InList, ItemGroup.SourceSpectra);
            query.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.Equal, ItemType.MassSpectrum);
            query.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Equal, SpecType.MFEProtein_Deconvolution);
            if (m_generateReportSettings.ContentToInclude == ContentToInclude.SelectiveView)
            {
                query.AddCondition(DataItemXMLAttrs.Result_IsChecked, CompareOptions.Equal, true);
            }
            query.AddCondition(DataItemXMLAttrs.Exists, CompareOptions.Equal, true);

            // A single analysis is filtered in the query itself; several analyses are filtered
            // after the query by FilterDataItemsForAnalyses.
            if (selectedAnalyses.Length == 1)
            {
                query.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.Equal, selectedAnalyses[0].DataSourceID);
            }

            IDataItem[] diSourceSpectra = AppState.QueryForDataItems(query);

            if (selectedAnalyses.Length > 1)
            {
                diSourceSpectra = FilterDataItemsForAnalyses(selectedAnalyses, diSourceSpectra);
            }
            if (diSourceSpectra.Length == 0)
            {
                return;
            }

            XmlTextWriter.WriteStartElement("OverlaidDeconvSpectrum");

            XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));

            XmlTextWriter.WriteElementString("Title", Resources.OverlaidDeconvolutionTitle);

            // Drawn as an EMF at PlotWidth; the file name goes into PlotFile.
            string imageFile = CreateOverlaidDeconvPlotImageFile(diSourceSpectra, ExportedImageType.EMF, null, null, PlotWidth);
            XmlTextWriter.WriteElementString("PlotFile", imageFile);

            XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// With allSpectra, writes every deconvolution source spectrum of the analyses together
        /// with its parent spectrum and zoom images. Otherwise it writes the first spectrum for
        /// each distinct source id of the reportable compounds, without zooms. All elements use
        /// parentCompoundID, and the return is the number written.
        /// </summary>
        private int WriteSourceDeconvSpectra(int parentCompoundID, IDataItem[] selectedAnalyses, bool allSpectra = false)
        {
            int spectraCnt = 0;

            if (allSpectra)
            {
                IDataItemQueryGenerator query = new DataItemQueryBuilder();
                query.AddCondition(DataItemXMLAttrs.Group, CompareOptions.InList, ItemGroup.SourceSpectra);
                query.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.Equal, ItemType.MassSpectrum);
                query.AddCondition(DataItemXMLAttrs.SpecType, CompareOptions.Equal, SpecType.MFEProtein_Deconvolution);
                // Uses the same conditions as WriteAllSourceSpectra, so the overlaid chart and
                // these spectra cover the same set.
                if (m_generateReportSettings.ContentToInclude == ContentToInclude.SelectiveView)
                {
                    query.AddCondition(DataItemXMLAttrs.Result_IsChecked, CompareOptions.Equal, true);
                }
                query.AddCondition(DataItemXMLAttrs.Exists, CompareOptions.Equal, true);

                if (selectedAnalyses.Length == 1)
                {
                    query.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.Equal, selectedAnalyses[0].DataSourceID);
                }

                IDataItem[] diSourceSpectra = AppState.QueryForDataItems(query);

                if (selectedAnalyses.Length > 1)
                {
                    diSourceSpectra = FilterDataItemsForAnalyses(selectedAnalyses, diSourceSpectra);
                }

                foreach (var sourceSpectrum in diSourceSpectra)
                {
                    IDataItem parentItem = AppState.GetDataItem(sourceSpectrum.ParentID);
                    if (parentItem.ItemType == ItemType.MassSpectrum)
                    {
                        // The parent spectrum goes before its deconvoluted spectrum, and only the
                        // deconvoluted one gets zooms.
                        spectraCnt += WriteSourceSpectrum(parentItem, parentCompoundID);
                    }
                    spectraCnt += WriteSourceSpectrum(sourceSpectrum, parentCompoundID, true);
                }
            }
            else
            {
                IDataItem[] diCompounds = QueryDataItemsToReport(selectedAnalyses, ItemGroup.CompoundGroup, ItemType.Compound);
                // Keeps distinct ids in first-seen order, so a source spectrum shared by several
                // compounds is written once.
                var sourceSpecIds = new List<String>();
                foreach (var compoundItem in diCompounds)
                {
                    var sourceSpecId = AppState.GetAttributeValue(compoundItem.ItemID, DataItemXMLAttrs.SourceSpectraIdString);
                    if (!sourceSpecIds.Contains(sourceSpecId))
                    {
                        sourceSpecIds.Add(sourceSpecId);
                    }
                }

                foreach (var sourceId in sourceSpecIds)
                {
                    IDataItemQueryGenerator query = new DataItemQueryBuilder();
                    query.AddCondition(DataItemXMLAttrs.Id, CompareOptions.Equal, sourceId);
                    query.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.Equal, ItemType.MassSpectrum);

                    IDataItem[] diSourceSpectra = AppState.QueryForDataItems(query);

                    if (diSourceSpectra.Length > 0)
                    {
                        spectraCnt += WriteSourceSpectrum(diSourceSpectra[0], parentCompoundID);
                    }
                }
            }

            return spectraCnt;
        }

        /// <summary>
        /// Writes one SourceSpectrum element and returns 1, or returns 0 without writing when the
        /// item is not a mass spectrum. Walk-up reports replace the spectrum title with a
        /// deconvoluted or full-range title and draw at PlotWidth.
        /// </summary>
        private int WriteSourceSpectrum(IDataItem spectrumDataItem, int compoundID, bool includeZooms = false)
        {
            IMassSpectrum msSpectrum = spectrumDataItem.InnerDataObject as IMassSpectrum;
            if (msSpectrum == null)
            {
                return 0;
            }

            XmlTextWriter.WriteStartElement("SourceSpectrum");

            XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("SourceSpectraID", spectrumDataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));

            string title = msSpectrum.Title;
            if (m_IntactProteinSpecialReport)
            {
                title = msSpectrum.Description.SpecType == SpecType.MFEProtein_Deconvolution
                    ? Resources.DeconvolutedFullRangeSpectrum : Resources.MSFullRangeSpectrum;
            }
            XmlTextWriter.WriteElementString("Title", title);


            string imageFile;
            if (m_IntactProteinSpecialReport)
            {
                imageFile = CreatePlotImageFile(spectrumDataItem, ExportedImageType.EMF, false, null, 0, true, null, PlotWidth);
            }
            else
            {
                imageFile = CreatePlotImageFile(spectrumDataItem, ExportedImageType.EMF);
            }
            XmlTextWriter.WriteElementString("PlotFile", imageFile);
            
            // The peak table carries SourceSpectraID as an extra column, so its rows join to this
            // spectrum.
            if (m_compoundReportSettings.ShowMSPeakTable)
            {
                XmlTextWriter.WriteStartElement("MSPeakTable");
                Dictionary<string, string> customCols = new Dictionary<string, string>();
                customCols.Add("SourceSpectraID", spectrumDataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                WritePlotPeakTable(spectrumDataItem, compoundID, true, customCols);
                XmlTextWriter.WriteEndElement();
            }

            // Only WriteSourceDeconvSpectra requests zooms, and only for deconvoluted spectra.
            if (includeZooms)
            {
                WriteZoomedSpectra(spectrumDataItem, compoundID);
            }

            XmlTextWriter.WriteEndElement();

            return 1;
        }

        /// <summary>
        /// Writes up to four zoom images of one deconvoluted spectrum: the overall most abundant
        /// region, the same region again when it is neither chain peak, and the light- and
        /// heavy-chain regions. Candidate sub-peaks are limited to the masses of compounds in the
        /// spectrum's analysis.
        /// </summary>
        private void WriteZoomedSpectra(IDataItem deconvSpectraDataItem, int compoundID)
        {
            // Walks parent links until it reaches an item holding an IAnalysis; that analysis's
            // compounds supply the masses.
            IDataItem parentAnalysis = deconvSpectraDataItem;
            while (parentAnalysis != null && !(parentAnalysis.InnerDataObject is IAnalysis))
            {
                parentAnalysis = AppState.GetDataItem(parentAnalysis.ParentID);
            }
            IDataItem[] diCompounds = QueryDataItemsToReport(new IDataItem[] { parentAnalysis }, ItemGroup.CompoundGroup, ItemType.Compound);
            
            // A compound's Mass may have more precision than is used for a y-axis range, meaning that the max mass of the
            // actual compound could be hidden by the zoom report rounding done below. Here, we calculate the precision that will be 
            // used for the y-axis, measure all of the compound masses, convert them to an integer (representing the board of the
            // fixed point precision that will be used), and create a collection of those integers for use in filtering peaks in
            // GetMostAbundant.
            int precision = PrecisionLibrary.GetPrecisionDigits(DataValueType.CommonValues, DataUnit.Mass);
            double exponent = Math.Pow(10, precision);
            // With 2 precision digits, a compound mass of 148123.456 scales to 14812345.6 and
            // truncates to 14812345. A peak is kept later only if its center truncates to the same
            // integer.
            var cpdMassInts
                = from dataItem 
                  in diCompounds
                  let cpd = dataItem.InnerDataObject as ICompound
                  where cpd != null
                  select (int)(cpd.Mass * exponent);
            var compoundMasses = cpdMassInts.ToList();

            IMassSpectrum deconvSpectra = deconvSpectraDataItem.InnerDataObject as IMassSpectrum;

            // All zooms share the full y-range of the spectrum, so their heights are drawn on the
            // same scale.
            IMinMaxRange deconvYRange = new MinMaxRange(deconvSpectra.Limits.YMin, deconvSpectra.Limits.YMax);

            MinMaxRange mostAbundantZoomRange;
            double mostAbundantX;
            // With no region, the whole spectrum is searched for the single tallest peak.
            int peakID = GetMostAbundant(deconvSpectra, out mostAbundantZoomRange, out mostAbundantX, null, compoundMasses);
            if (peakID >= 0 && mostAbundantZoomRange != null)
            {
                XmlTextWriter.WriteStartElement("ZoomedDeconvMostAbundantPlotImage");
                XmlTextWriter.WriteElementString("SourceSpectraID", deconvSpectraDataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
                string zoomImageFile = CreatePlotImageFile(deconvSpectraDataItem, ExportedImageType.EMF, false, mostAbundantZoomRange,
                    0, true, deconvYRange, PlotWidth);
                XmlTextWriter.WriteElementString("File", zoomImageFile);
                XmlTextWriter.WriteElementString("Title", Resources.DeconvMostAbundantZoomedInSpectrum);
                XmlTextWriter.WriteEndElement();
            }

            MinMaxRange lightChainZoomRange;
            double lightMostAbundantX;
            // Region search for the tallest peak between 20000 and 25000; it returns -1 when no
            // peak is found or no compound-mass sub-peak survives.
            int lightChainPeakId = GetMostAbundant(deconvSpectra, out lightChainZoomRange, out lightMostAbundantX,
                new MinMaxRange(LightChainRegionMin, LightChainRegionMax), compoundMasses);
            MinMaxRange heavyChainZoomRange;
            double heavyMostAbundantX;            
            int heavyChainPeakId = GetMostAbundant(deconvSpectra, out heavyChainZoomRange, out heavyMostAbundantX,
                new MinMaxRange(HeavyChainRegionMin, HeavyChainRegionMax), compoundMasses);

            // The extra "most abundant for chains" image is written only when an overall top peak
            // was found and is not already shown as the light or heavy chain peak. This avoids the
            // same zoom appearing twice.
            if (peakID >= 0
                && peakID != lightChainPeakId
                && peakID != heavyChainPeakId
                && mostAbundantZoomRange != null)
            {
                // Reuses mostAbundantZoomRange, the same range as the first image.
                XmlTextWriter.WriteStartElement("ZoomedDeconvMostAbundantForChainsPlotImage");
                XmlTextWriter.WriteElementString("SourceSpectraID", deconvSpectraDataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
                string zoomImageFile = CreatePlotImageFile(deconvSpectraDataItem, ExportedImageType.EMF, false, mostAbundantZoomRange,
                    0, true, deconvYRange, PlotWidth);
                XmlTextWriter.WriteElementString("File", zoomImageFile);
                XmlTextWriter.WriteElementString("Title", Resources.DeconvMostAbundantZoomedInSpectrum);
                XmlTextWriter.WriteEndElement();
            }

            // The light- and heavy-chain images are written independently of the overall image,
            // whenever their own search found a peak.
            if (lightChainPeakId >= 0
                && lightChainZoomRange != null)
            {
                XmlTextWriter.WriteStartElement("ZoomedDeconvLightChainPlotImage");
                XmlTextWriter.WriteElementString("SourceSpectraID", deconvSpectraDataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
                string zoomImageFile = CreatePlotImageFile(deconvSpectraDataItem, ExportedImageType.EMF, false, lightChainZoomRange,
                    0, true, deconvYRange, PlotWidth);
                XmlTextWriter.WriteElementString("File", zoomImageFile);
                XmlTextWriter.WriteElementString("Title", Resources.DeconvLightChainZoomedSpectrum);
                XmlTextWriter.WriteEndElement();
            }

            if (heavyChainPeakId >= 0
                && heavyChainZoomRange != null)
            {
                XmlTextWriter.WriteStartElement("ZoomedDeconvHeavyChainPlotImage");
                XmlTextWriter.WriteElementString("SourceSpectraID", deconvSpectraDataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
                string zoomImageFile = CreatePlotImageFile(deconvSpectraDataItem, ExportedImageType.EMF, false, heavyChainZoomRange,
                    0, true, deconvYRange, PlotWidth);
                XmlTextWriter.WriteElementString("File", zoomImageFile);
                XmlTextWriter.WriteElementString("Title", Resources.DeconvHeavyChainZoomedSpectrum);
                XmlTextWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the best formula's attributes as a PredictedIsotopeTable when the option is on
        /// and the compound's formula results have a best formula. The Formula node is renamed
        /// Isotope, and the FormulaID element becomes ID.
        /// </summary>
        private void WritePredictedIsotopeTable(ICompound compound, int cpdReportID)
        {
            if (!m_compoundReportSettings.ShowPredictedIsotopeTable)
            {
                return;
            }

            IFormulaCalculatorResults formulaCalcResult = compound.ResultList.ResultOfType(typeof(IFormulaCalculatorResults)) as IFormulaCalculatorResults;
            // A missing result or a missing best list ends the method without writing anything.
            if (formulaCalcResult == null || formulaCalcResult.FirstListWithBest == null)
            {
                return;
            }

            IFormula formula = formulaCalcResult.FirstListWithBest.BestFormula;
            if (formula == null)
            {
                return;
            }

            Dictionary<string, string> customCols = new Dictionary<string, string>();
            customCols.Add("ItemID", cpdReportID.ToString(NumberFormatInfo.InvariantInfo));
            ComplexType complexType = new ComplexType(customCols);
            complexType.NodeName = "PredictedIsotopeTable";
            ComplexType formulaComplexType = ResultAttributesToComplexType(formula.ListAttributeDefinitions, (IResultAttributes)formula, customCols);
            complexType.Children.Add(formulaComplexType);
            complexType.ReplaceNodeName("Formula", "Isotope");
            complexType.ReplaceElementName("FormulaID", "ID");
            complexType.WriteToXml(XmlTextWriter);
        }

        /// <summary>
        /// Tries each child mass spectrum first as MS1 and then as MS/MS; its MS stage lets only
        /// one succeed. specID advances after each spectrum written, so MS and MS/MS ids share one
        /// sequence: starting at 5 with children MS1 then MS2 gives 5 and 6, and the next compound
        /// starts at 7.
        /// </summary>
        private int WriteCompoundSpectra(ICompound compound, int cpdReportID, List<IDataItem> cpdChildren, ref int specID)
        {
            int spectraCnt = 0;
            int MSMSSpectraCnt = 0;
            XmlTextWriter.WriteStartElement("CompoundSpectra");

            for (int cnt = 0; cnt < cpdChildren.Count; cnt++)
            {
                if (cpdChildren[cnt].ItemType == ItemType.MassSpectrum)
                {
                    bool isSpecWritten;
                    bool isMsMsSpecWritten;
                    isSpecWritten = WriteMSSpectrum(cpdChildren[cnt], compound, cpdReportID, specID);
                    if (isSpecWritten)
                    {
                        spectraCnt++;
                        specID++;
                    }
                    isMsMsSpecWritten = WriteMSMSSpectrum(cpdChildren[cnt], cpdReportID, specID);
                    if (isMsMsSpecWritten)
                    {
                        MSMSSpectraCnt++;
                        specID++;
                    }
                }
            }

            XmlTextWriter.WriteEndElement();

            return MSMSSpectraCnt + spectraCnt;
        }

        /// <summary>
        /// Collects the compound's child chromatograms and notes any All Ions extraction. When
        /// compound chromatograms are shown, it writes them overlaid or as plot pairs inside
        /// CompoundChromatograms. Returns the number of child chromatograms, or 0 when they are
        /// hidden.
        /// </summary>
        private int WriteCompoundChromatograms(IDataItem plotItem, List<IDataItem> cpdChildren, out bool hasAllIonsResults)
        {
            int cpdItemID = plotItem.ItemID;

            IRange cpdTimeRange = null;
            ICompound cpd = plotItem.InnerDataObject as ICompound;
            // A compound whose times cannot form a range leaves cpdTimeRange null, and the
            // overlays are then drawn without a zoom range.
            try
            {
                if (cpd != null)
                {
                    cpdTimeRange = new MinMaxRange(cpd.StartTime, cpd.EndTime);
                }
            }
            catch (Exception)
            { }// do nothing...
 
            List<IDataItem> diChromatograms = new List<IDataItem>();
            // Set before the visibility check, so the caller still learns about All Ions results
            // when chromatograms are hidden.
            hasAllIonsResults = false;
            for (int cnt = 0; cnt < cpdChildren.Count; cnt++)
            {
                if (cpdChildren[cnt].ItemType == ItemType.Chromatogram)
                {
                    diChromatograms.Add(cpdChildren[cnt]);
                    IChromatogram chromInfo = cpdChildren[cnt].InnerDataObject as IChromatogram;
                    if (chromInfo.Description.ChromSubType == ChromSubType.ExtractedAllMasses)
                    {
                        hasAllIonsResults = true;
                    }
                }
            }

            if (!m_compoundReportSettings.ShowCpdChroms)
            {
                return 0;
            }

            XmlTextWriter.WriteStartElement("CompoundChromatograms");
            // Line styles are reassigned from the start for each compound, so the same description
            // can get a different style in another compound.
            m_lineDefDict = new Dictionary<string, ILineDefinition>();
            if (m_compoundReportSettings.OverlayCpdChroms)
            {
                // Writes two overlays: the first normalized to the first trace, the second
                // normalized to each trace.
                WriteOverlaidCompoundChromatograms(diChromatograms.ToArray(), cpdItemID, false, cpdTimeRange);
                WriteOverlaidCompoundChromatograms(diChromatograms.ToArray(), cpdItemID, true, cpdTimeRange);
            }
            else
            {
                WritePlotPairs(diChromatograms.ToArray(), cpdItemID);
            }

            // The similarity curve appears only in the standard layout.
            if (hasAllIonsResults && !m_IntactProteinSpecialReport)
            {
                WriteSimilarityCurveInCompoundReport(plotItem, ExportedImageType.EMF, null);
            }

            XmlTextWriter.WriteEndElement();

            return diChromatograms.Count;
        }
        
        /// <summary>
        /// Writes a FragmentTable with one FragmentIon per identification result that carries
        /// per-fragment chromatographic peak info. An item that is not a compound writes nothing at
        /// all, not even an empty table. NaN values become empty elements.
        /// </summary>
        private void WriteFragmentIonsTable(IDataItem dataItem, string itemIDName, int itemID)
        {
            if (dataItem.ItemType != ItemType.Compound)
            {
                return;
            }

            ICompound cpdInfo = dataItem.InnerDataObject as ICompound;
            if (cpdInfo == null)
            {
                return;
            }

            XmlTextWriter.WriteStartElement("FragmentTable");

            foreach (IResult result in cpdInfo.ResultList)
            {
                ICombinedIDResultsPlus fragIonResults = result as ICombinedIDResultsPlus;

                if (fragIonResults != null && fragIonResults.Count > 0)
                {
                    foreach (IIdentificationResults matchInfo in fragIonResults)
                    {
                        IChromPeakInfoPerFragIon chromPeakInfoPerFragIon = matchInfo as IChromPeakInfoPerFragIon;
                        if (chromPeakInfoPerFragIon != null)
                        {
                            XmlTextWriter.WriteStartElement("FragmentIon");
                            XmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("FragmentID", chromPeakInfoPerFragIon.ID.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("FragmentMz", double.IsNaN(chromPeakInfoPerFragIon.MZ) ? "" : chromPeakInfoPerFragIon.MZ.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("Height", double.IsNaN(chromPeakInfoPerFragIon.Height) ? "" : chromPeakInfoPerFragIon.Height.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("RT", double.IsNaN(chromPeakInfoPerFragIon.RetentionTime) ? "" : chromPeakInfoPerFragIon.RetentionTime.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("RTDiff", double.IsNaN(chromPeakInfoPerFragIon.RetentionTimeDiff) ? "" : chromPeakInfoPerFragIon.RetentionTimeDiff.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("SNR", double.IsNaN(chromPeakInfoPerFragIon.SignalToNoise) ? "" : chromPeakInfoPerFragIon.SignalToNoise.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("FV", double.IsNaN(chromPeakInfoPerFragIon.FragmentorVoltage) ? "" : chromPeakInfoPerFragIon.FragmentorVoltage.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("CE", double.IsNaN(chromPeakInfoPerFragIon.CollisionEnergy) ? "" : chromPeakInfoPerFragIon.CollisionEnergy.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("CoelutionScore", double.IsNaN(chromPeakInfoPerFragIon.CoeultionScore) ? "" : chromPeakInfoPerFragIon.CoeultionScore.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteElementString("ParentCpdName", chromPeakInfoPerFragIon.FragIonParentCpdName);
                            XmlTextWriter.WriteElementString("Notes", chromPeakInfoPerFragIon.FragmentIonsNotes);
                            XmlTextWriter.WriteElementString("IonConfFlagID", chromPeakInfoPerFragIon.IonConfirmation.ToString(NumberFormatInfo.InvariantInfo));
                            XmlTextWriter.WriteEndElement();
                        }
                    }
                }
            }
            XmlTextWriter.WriteEndElement();
        }

        /// <summary>
        /// Renders one PlotImage with all chromatograms overlaid. Each trace's normalization info
        /// is saved, replaced by ToFirst or ToEach normalization over zoomRange for the drawing,
        /// and restored afterwards one trace at a time.
        /// </summary>
        private void WriteOverlaidCompoundChromatograms(IDataItem[] plotItems, int itemId, bool normalizedToEach, IRange zoomRange)
        {
            XmlTextWriter.WriteStartElement("PlotImage");
            XmlTextWriter.WriteElementString("ItemID", itemId.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("Title", "Overlaid Compound Chromatograms");

            List<INormalizationInfo> normalizationInfoList = new List<INormalizationInfo>();
            List<FXDataBase> fxDataList = new List<FXDataBase>();
            IPSetLineDefinitions lineDefSet = m_appState.GetParameterSet(CommonAppSettingsMethod.ParamKeyLineDefinitions) as IPSetLineDefinitions;
            int lineNum = 0;
            for (int cnt = 0; cnt < plotItems.Length; cnt++)
            {
                FXDataBase fxData = plotItems[cnt].InnerDataObject as FXDataBase;

                if (fxData != null)
                {
                    fxDataList.Add(fxData);
                    normalizationInfoList.Add(fxData.NormalizationInfo);
                }

                // Line definitions cycle: with three definitions and five new descriptions, the
                // indices are 0, 1, 2, 0, 1. A description already in m_lineDefDict keeps its
                // entry and does not advance lineNum.
                if (lineNum >= lineDefSet.ListCount)
                {
                    lineNum = 0;
                }

                ILineDefinition lineDef = null;
                if (!m_lineDefDict.TryGetValue(plotItems[cnt].DisplayPreferences.Description, out lineDef))
                {
                    m_lineDefDict.Add(plotItems[cnt].DisplayPreferences.Description, lineDefSet.GetLineDefinition(lineNum++));
                }
            }

            if (fxDataList.Count > 0)
            {
                if (normalizedToEach)
                {
                    FXDataBase.ComputeAndSetNormalizationInfo(NormalizationModes.ToEach, fxDataList.ToArray(), zoomRange);
                }
                else
                {
                    FXDataBase.ComputeAndSetNormalizationInfo(NormalizationModes.ToFirst, fxDataList.ToArray(), zoomRange);
                }
            }

            string imageFile = CreateOverlaidChromImageFile(plotItems, ExportedImageType.EMF, 0, false, zoomRange, normalizedToEach);
            XmlTextWriter.WriteElementString("File", imageFile);
            XmlTextWriter.WriteEndElement();

            // Restore normalization if this was the 1st pass of a 2-pass report
            if (fxDataList.Count > 0)
            {
                // Each trace is restored separately with its own saved mode and x range, so later
                // plots do not inherit this pass's normalization.
                for (int cnt = 0; cnt < plotItems.Length; cnt++)
                {
                    List<FXDataBase> temporaryFxDataList = new List<FXDataBase>();
                    FXDataBase fxData = plotItems[cnt].InnerDataObject as FXDataBase;

                    if (fxData != null)
                    {
                        temporaryFxDataList.Add(fxData);
                        FXDataBase.ComputeAndSetNormalizationInfo(normalizationInfoList[cnt].NormalizationMode, temporaryFxDataList.ToArray(), normalizationInfoList[cnt].XNormalizationRange);
                    }
                }
            }
        }

        /// <summary>
        /// Writes an MSSpectrum for an MS1 child and returns true; any other stage returns false
        /// without writing. The full-range image, zoomed image and peak table are each gated by
        /// their own setting.
        /// </summary>
        private bool WriteMSSpectrum(IDataItem spectrumDataItem, ICompound compound, int compoundID, int specID)
        {
            IMassSpectrum msSpectrum = spectrumDataItem.InnerDataObject as IMassSpectrum;
            if (msSpectrum.Description.MSDetails.MSStage != 1)
            {
                return false;
            }
            XmlTextWriter.WriteStartElement("MSSpectrum");

            XmlTextWriter.WriteElementString("MSSpectrumID", specID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("Title", msSpectrum.Title);

            if (m_compoundReportSettings.ShowFullMSSpectrum)
            {
                // Prefers the plot's own x-zoom; without one, the measured x-limits give the full
                // range.
                IRange spectrumRange = GetXZoomRangeForPlot(spectrumDataItem);
                if (spectrumRange == null)
                {
                    spectrumRange = new MinMaxRange(msSpectrum.Limits.MeasuredXMin, msSpectrum.Limits.MeasuredXMax);
                }
                XmlTextWriter.WriteStartElement("PlotImage");
                XmlTextWriter.WriteElementString("MSSpectrumID", specID.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
                string imageFile = CreatePlotImageFile(spectrumDataItem, ExportedImageType.EMF, false, spectrumRange, 0, false, null, 0); 
                XmlTextWriter.WriteElementString("File", imageFile);
                
                string title = Resources.MSFullRangeSpectrum;
                // Manufactured spectra, other than library spectra, take the MFE title variant.
                if (msSpectrum.Manufactured && msSpectrum.Description.SpecType != SpecType.MFEMetSted_Library)
                {
                    title = Resources.MFEMSFullRangeSpectrum;
                }
                XmlTextWriter.WriteElementString("Title", title);
                XmlTextWriter.WriteEndElement();
            }

            if (m_compoundReportSettings.ShowZoomedInMSSpectrum)
            {
                // Null when the range comes out inverted, as for a Classic compound with no
                // special peaks and padding narrower than the spectrum.
                IRange spectrumRange = GetXZoomRangeForCompound(compound, spectrumDataItem.InnerDataObject as IMassSpectrum);
                XmlTextWriter.WriteStartElement("ZoomedPlotImage");
                XmlTextWriter.WriteElementString("MSSpectrumID", specID.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
                string imageFile = CreatePlotImageFile(spectrumDataItem, ExportedImageType.EMF, m_compoundReportSettings.OverlayIsotopePredictions, spectrumRange, 0, true, null, 0);

                XmlTextWriter.WriteElementString("File", imageFile);
                string title = Resources.MSZoomedInSpectrum;
                if (msSpectrum.Manufactured && msSpectrum.Description.SpecType != SpecType.MFEMetSted_Library)
                {
                    title = Resources.MFEMSZoomedInSpectrum;
                }
                XmlTextWriter.WriteElementString("Title", title);
                XmlTextWriter.WriteEndElement();
            }

            if (m_compoundReportSettings.ShowMSPeakTable)
            {
                // The peak table is written only for MFE library spectra, or for compounds not
                // mined by the three MFE compound algorithms.
                if (msSpectrum.Description.SpecType == SpecType.MFE_Library || (compound.CpdMiningAlgorithm != CpdMiningAlgorithm.MFE
                    && compound.CpdMiningAlgorithm != CpdMiningAlgorithm.MFECpdEic
                    && compound.CpdMiningAlgorithm != CpdMiningAlgorithm.MFECpdEicMoleculeFeature))
                {
                    XmlTextWriter.WriteStartElement("MSPeakTable");
                    XmlTextWriter.WriteElementString("MSSpectrumID", specID.ToString(NumberFormatInfo.InvariantInfo));
                    Dictionary<string, string> customCols = new Dictionary<string, string>();
                    customCols.Add("MSSpectrumID", specID.ToString(NumberFormatInfo.InvariantInfo));
                    WritePlotPeakTable(spectrumDataItem, compoundID, false, customCols);
                    XmlTextWriter.WriteEndElement();
                }
            }

            XmlTextWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Writes an MSMSSpectrum for any child above MS stage 1 and returns true; stage 1 or below
        /// returns false. The image and peak table each depend on their own setting.
        /// </summary>
        private bool WriteMSMSSpectrum(IDataItem spectrumDataItem, int compoundID, int specID)
        {
            IMassSpectrum msSpectrum = spectrumDataItem.InnerDataObject as IMassSpectrum;
            if (msSpectrum.Description.MSDetails.MSStage <= 1)
            {
                return false;
            }
            XmlTextWriter.WriteStartElement("MSMSSpectrum");

            XmlTextWriter.WriteElementString("MSMSSpectrumID", specID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("ItemID", compoundID.ToString(NumberFormatInfo.InvariantInfo));
            XmlTextWriter.WriteElementString("Title", Resources.MSMSSpectrum);

            if (m_compoundReportSettings.ShowFullMSMSSpectrum)
            {
                string imageFile = CreatePlotImageFile(spectrumDataItem, ExportedImageType.EMF);

                XmlTextWriter.WriteElementString("UnzoomedPlotFile", imageFile);
            }

            if (m_compoundReportSettings.ShowMSMSPeakTable)
            {
                XmlTextWriter.WriteStartElement("MSMSPeakTable");
                Dictionary<string, string> customCols = new Dictionary<string, string>();
                customCols.Add("MSMSSpectrumID", specID.ToString(NumberFormatInfo.InvariantInfo));
                WritePlotPeakTable(spectrumDataItem, compoundID, false, customCols);
                XmlTextWriter.WriteEndElement();
            }

            XmlTextWriter.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Groups the matched compounds by their deconvoluted source spectrum and writes one zoom
        /// image per spectrum spanning all its compounds, keyed to itemID. Compounds without a
        /// source spectrum are left out, and the return is the number of images.
        /// </summary>
        private int WriteDeconvSpectra(int itemID, List<IDataItem> matchingCompounds)
        {
            int deconvSpecCnt = 0;
            XmlTextWriter.WriteStartElement("DeconvolutedSpectra");

            Dictionary<IDataItem, List<IDataItem>> deconvSpectraToCompoundsDict = new Dictionary<IDataItem, List<IDataItem>>();

            foreach (var compound in matchingCompounds)
            {
                double unusedHeight;
                IDataItem deconvSpectra = GetDeconvolutedSpectrum(compound.ItemID, out unusedHeight);
                if (deconvSpectra != null)
                {
                    List<IDataItem> cpds;
                    if (deconvSpectraToCompoundsDict.ContainsKey(deconvSpectra))
                    {
                        cpds = deconvSpectraToCompoundsDict[deconvSpectra];
                    }
                    else
                    {
                        cpds = new List<IDataItem>();
                        deconvSpectraToCompoundsDict.Add(deconvSpectra, cpds);
                    }

                    cpds.Add(compound);
                }
            }

            XmlTextWriter.WriteStartElement("ZoomedSpectrumTable");

            foreach (var deconvSpectraDataItem in deconvSpectraToCompoundsDict.Keys)
            {
                IMassSpectrum deconvSpectra = deconvSpectraDataItem.InnerDataObject as IMassSpectrum;
                List<IDataItem> cpds = deconvSpectraToCompoundsDict[deconvSpectraDataItem];
                // Each list holds at least one compound, as GetDeconvXZoomRangeForCompounds
                // requires, because a key is only added together with its first compound.
                IRange deconvXRange = GetDeconvXZoomRangeForCompounds(deconvSpectra, cpds);
                IMinMaxRange deconvYRange = new MinMaxRange(deconvSpectra.Limits.YMin, deconvSpectra.Limits.YMax);
                
                XmlTextWriter.WriteStartElement("ZoomedDeconvPlotImage");
                XmlTextWriter.WriteElementString("DeconvSpectrumID", deconvSpectraDataItem.ItemID.ToString(NumberFormatInfo.InvariantInfo));
                XmlTextWriter.WriteElementString("ItemID", itemID.ToString(NumberFormatInfo.InvariantInfo));
                string zoomImageFile = CreatePlotImageFile(deconvSpectraDataItem, ExportedImageType.EMF, 
                    false, deconvXRange, 0, true, deconvYRange, PlotWidth);
                XmlTextWriter.WriteElementString("File", zoomImageFile);
                XmlTextWriter.WriteElementString("Title", Resources.DeconvZoomedInSpectrum);
                XmlTextWriter.WriteEndElement();

                deconvSpecCnt++;
            }
            XmlTextWriter.WriteEndElement();

            XmlTextWriter.WriteEndElement();

            return deconvSpecCnt;
        }

        /// <summary>
        /// Writes a TargetSequences element and returns the number of sequence results. Without
        /// results, the standard report writes nothing, while the walk-up report lists every target
        /// from the method or worklist as unmatched and still returns 0. With results, each
        /// non-peptide sequence gives either one unmatched row or one row per matched compound.
        /// </summary>
        private int WriteMatchedSequences(IDataItem[] selectedAnalyses, IDataItem[] compounds)
        {
            List<SequenceIdentifier> seqIdentifierList = null;
            List<ModificationProfileIdentifier> modProfileIdentifierList = null;
            IDataItem[] matchedSeqs = QueryDataItemsToReport(selectedAnalyses, ItemGroup.SequenceGroup, ItemType.SequenceResult);
            if (!m_IntactProteinSpecialReport && matchedSeqs.Length == 0)
            {
                return 0; // writing unmatched as well...
            }

            ComplexType complexType = new ComplexType();
            complexType.NodeName = "TargetSequences";

            if (matchedSeqs.Length == 0)
            {
                // Targets come from the configured source; any other source leaves TargetSequences
                // empty.
                IPSetMatchingSource sourceSettings = m_appState.GetParameterSet(QualDAMethod.ParamKeySequenceMatching_Source) as IPSetMatchingSource;
                if (sourceSettings.Source == MatchSource.Method)
                {
                    IPSetSequenceList psList = m_appState.GetParameterSet(QualDAMethod.ParamKeySequenceMatching_Sequences) as IPSetSequenceList; // worklist is written as separate items already, this avoids writing twice
                    if (psList != null)
                    {
                        ICoreList<PSetSequenceDefinition> seqList = psList.GetSequenceDefinitions<PSetSequenceDefinition>();
                        foreach (PSetSequenceDefinition seq in seqList)
                        {
                            ComplexType subComplexType = new ComplexType();
                            subComplexType.NodeName = "Sequence";
                            // Each row reads "<name> [<unmatched text>]", formatted with the
                            // invariant culture.
                            subComplexType.Elements.Add("Sequence",
                                                        String.Format(CultureInfo.InvariantCulture, "{0} [{1}]",
                                                                      seq.Name,
                                                                      Resources.UnmatchedSequence));
                            complexType.Children.Add(subComplexType);
                        }
                    }

                    // Masses from the method settings are also listed as unmatched targets, after
                    // the sequences.
                    if (sourceSettings.UseMasses)
                    {
                        foreach (double mass in sourceSettings.Masses)
                        {
                            ComplexType subComplexType = new ComplexType();
                            subComplexType.NodeName = "Sequence";
                            subComplexType.Elements.Add("Sequence",
                                                        String.Format(CultureInfo.InvariantCulture, "{0} [{1}]",
                                                                      mass.ToString(CultureInfo.InvariantCulture),
                                                                      Resources.UnmatchedSequence));
                            complexType.Children.Add(subComplexType);
                        }
                    }
                }
                else if (sourceSettings.Source == MatchSource.Worklist)
                {
                    foreach (var selectedAnalysis in selectedAnalyses)
                    {
                        IAnalysis analysis = selectedAnalysis.DataObj as IAnalysis;
                        if (analysis != null)
                        {
                            var matchInfo = GetMatchInfoFromWorklist(analysis);
                            foreach (var matchInfoString in matchInfo)
                            {
                                if (!string.IsNullOrEmpty(matchInfoString))
                                {
                                    List<double> masses;
                                    // A string made entirely of masses lists each mass as
                                    // unmatched; otherwise the string is converted to sequence
                                    // identifiers.
                                    if (TryParseMassesFromMatchingInfo(matchInfoString, out masses))
                                    {
                                        // this means the worklist used masses, not sequences
                                        foreach (var mass in masses)
                                        {
                                            ComplexType subComplexType = new ComplexType();
                                            subComplexType.NodeName = "Sequence";
                                            subComplexType.Elements.Add("Sequence",
                                                                        String.Format(CultureInfo.InvariantCulture, "{0} [{1}]",
                                                                                      mass.ToString(CultureInfo.InvariantCulture),
                                                                                      Resources.UnmatchedSequence));
                                            complexType.Children.Add(subComplexType);
                                        }
                                        continue;
                                    }

                                    Converters.ConvertFromString(matchInfoString, ref seqIdentifierList, ref modProfileIdentifierList);
                                    if (seqIdentifierList != null)
                                    {
                                        foreach (var seqIdentifier in seqIdentifierList)
                                        {
                                            PSetSequenceDefinition seq = new PSetSequenceDefinition();
                                            try
                                            {
                                                // A sequence that cannot be imported is skipped
                                                // rather than listed.
                                                seq.ImportSequenceAndModProfile(seqIdentifier, modProfileIdentifierList);
                                            }
                                            catch (Exception)
                                            {
                                                continue;
                                            }
                                            ComplexType subComplexType = new ComplexType();
                                            subComplexType.NodeName = "Sequence";
                                            subComplexType.Elements.Add("Sequence",
                                                                        String.Format(CultureInfo.InvariantCulture, "{0} [{1}]",
                                                                                      seq.Name,
                                                                                      Resources.UnmatchedSequence));
                                            complexType.Children.Add(subComplexType);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var matchedSeq in matchedSeqs)
                {
                    ISequenceCoverageResults sequenceResult = matchedSeq.DataObj as ISequenceCoverageResults;
                    if ((sequenceResult != null) && (sequenceResult.psSeqDef.ProteinSequenceType != SequenceType.Peptide))
                    {
                        var matchedCompoundList = GetCompoundsForMatch(matchedSeq);
                        bool mostAbundant = false;
                        // An unmatched sequence result shows its target mass when it was a mass
                        // match, or its sequence name otherwise.
                        if (matchedCompoundList.Count == 0)
                        {
                            ComplexType subComplexType = new ComplexType();
                            subComplexType.NodeName = "Sequence";
                            subComplexType.Elements.Add("Sequence",
                                                        String.Format(CultureInfo.InvariantCulture, "{0} [{1}]",
                                                                      !sequenceResult.sequenceMatch ? sequenceResult.mass.ToString(NumberFormatInfo.InvariantInfo) : sequenceResult.psSeqDef.Name,
                                                                      Resources.UnmatchedSequence));
                            complexType.Children.Add(subComplexType);
                        }
                        else
                        {
                            // The group flag is true if any matched compound was the tallest peak
                            // in its deconvoluted spectrum.
                            foreach (var matchedCompound in matchedCompoundList)
                            {
                                if (m_compoundMostAbundant.ContainsKey(matchedCompound.ItemID)
                                    && m_compoundMostAbundant[matchedCompound.ItemID])
                                {
                                    mostAbundant = true;
                                    break;
                                }
                            }
                        }

                        foreach (var matchedCompound in matchedCompoundList)
                        {
                            ICompound compData = matchedCompound.DataObj as ICompound;
                            ComplexType subComplexType = new ComplexType();
                            subComplexType.NodeName = "Sequence";
                            // Only those of these attributes that have values are written, each
                            // named by the attribute.
                            var attrDefinitions = new[] { ResultAttribute.Mass, ResultAttribute.StartTime, ResultAttribute.EndTime, ResultAttribute.Charge, ResultAttribute.NeutralLoss, ResultAttribute.Volume };
                            foreach (var attrDef in attrDefinitions)
                            {
                                if (compData.HasValue(attrDef))
                                {
                                    subComplexType.Elements.Add(attrDef.ToString(),
                                                                compData.ValueString(attrDef));
                                }
                            }
                            if (sequenceResult.sequenceMatch)
                            {
                                // Doing this to accomodate BioConfirm's schema, which expects the element Sequence even if the value is null
                                // Not sure if this is necessary for QualB yet, but doing it for schema consistency.
                                subComplexType.Elements.Add("Sequence", sequenceResult.psSeqDef.Name);
                                // The target mass is monoisotopic for oligonucleotides and average
                                // for proteins; other types write no TargetMassToMatch.
                                switch (sequenceResult.psSeqDef.ProteinSequenceType)
                                {
                                    case SequenceType.Oligonucleotide:
                                        subComplexType.Elements.Add("TargetMassToMatch",
                                                                    sequenceResult.psSeqDef.MonoisotopicMass.ToString(NumberFormatInfo.InvariantInfo));
                                        break;
                                    case SequenceType.Protein:
                                        subComplexType.Elements.Add("TargetMassToMatch",
                                                                    sequenceResult.psSeqDef.AverageMass.ToString(NumberFormatInfo.InvariantInfo));
                                        break;
                                }
                            }
                            else
                            {
                                // Mass matches write the searched mass itself as the target.
                                subComplexType.Elements.Add("TargetMassToMatch", sequenceResult.mass.ToString(NumberFormatInfo.InvariantInfo));
                            }
                            subComplexType.Elements.Add("MostAbundant",
                                                        mostAbundant.ToString(NumberFormatInfo.InvariantInfo));
                            complexType.Children.Add(subComplexType);
                        }
                    }
                }
            }
            complexType.WriteToXml(XmlTextWriter);
            // Counts all sequence results, including peptide ones that wrote no row.
            return matchedSeqs.Length;
        }

        /// <summary>
        /// Collects matching strings from the analysis's data access for four prefixes, in a fixed
        /// order, into one list; GetMatchInfoForPrefix appends to that list.
        /// </summary>
        protected List<string> GetMatchInfoFromWorklist(IAnalysis analysis)
        {
            string[] prefixes = new string[] { "Masses",
                                               "Sequences",
                                               "ModificationProfiles",
                                               "Protein"};
            IDataAccess DA = analysis.DataAccess;
            List<string> matchInfoStrings = new List<string>();
            foreach (string prefix in prefixes)
            {
                GetMatchInfoForPrefix(DA, prefix, matchInfoStrings);

            }

            return matchInfoStrings;
        }

        /// <summary>
        /// True only when every comma-separated token parses as an invariant-culture number:
        /// "1500.5,2300" gives [1500.5, 2300], while "1500.5,abc" returns false at the second
        /// token. Empty tokens are dropped, so a string of commas alone returns true with an empty
        /// list.
        /// </summary>
        private static bool TryParseMassesFromMatchingInfo(string matchInfo, out List<double> massList)
        {
            string[] masses = matchInfo.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            massList = new List<double>();
            double tempMass;
            foreach (var mass in masses)
            {
                // Masses are written with the invariant culture, so they are read with it too.
                if (double.TryParse(mass, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out tempMass))
                {
                    massList.Add(tempMass);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Finds compounds of the same data source whose protein deconvolution match is non-zero
        /// and whose best combined identification hit names this sequence or, for a mass match,
        /// carries exactly this target mass. Returns an empty list for an item that is not a
        /// coverage result.
        /// </summary>
        private List<IDataItem> GetCompoundsForMatch(IDataItem matchedSeq)
        {
            List<IDataItem> matchedCompoundList = new List<IDataItem>();

            var seqResults = matchedSeq.DataObj as ISequenceCoverageResults;
            if (seqResults == null)
            {
                return matchedCompoundList;
            }
            
            IDataItemQueryGenerator query = new DataItemQueryBuilder();
            // Queries every compound of the data source, not just reportable ones, so some may be
            // missing from m_compoundMostAbundant.
            query.AddCondition(DataItemXMLAttrs.DataSourceID, CompareOptions.Equal, matchedSeq.DataSourceID);
            query.AddCondition(DataItemXMLAttrs.ItemType, CompareOptions.Equal, ItemType.Compound);
            IDataItem[] compounds = AppState.QueryForDataItems(query);
            foreach (var matchedCompound in compounds)
            {
                var compound = matchedCompound.DataObj as Compound;
                if (compound == null)
                {
                    continue;
                }

                IResultAttributes compoundAttributes = compound as IResultAttributes;
                if (compoundAttributes == null
                    || !compoundAttributes.HasValue(ResultAttribute.ProteinDeconvMatch)
                    || (int)compoundAttributes.Value(ResultAttribute.ProteinDeconvMatch) == 0)
                {
                    continue;
                }

                IResultList resultList = compound.ResultList;

                IResult result = resultList.ResultOfType(typeof(ICombinedIDResultsPlus)) as ICombinedIDResultsPlus;
                if (result == null)
                {
                    continue;
                }
                
                IMergedIDHitPlus theHit = (result as ICombinedIDResultsPlus).GetBest();
                if (theHit == null)
                {
                    continue;
                }
                
                IResultAttributes resultAttributes = theHit as IResultAttributes;

                if (seqResults.sequenceMatch)
                {
                    // Sequence name and type are compared as strings against the definition's name
                    // and the enum's ToString.
                    if ((resultAttributes!= null) 
                        && resultAttributes.HasValue(ResultAttribute.ProteinDeconvSequenceType)
                        && resultAttributes.HasValue(ResultAttribute.ProteinDeconvSequence)
                        && (resultAttributes.Value(ResultAttribute.ProteinDeconvSequence).ToString() == seqResults.psSeqDef.Name)
                        && (resultAttributes.Value(ResultAttribute.ProteinDeconvSequenceType).ToString() == seqResults.psSeqDef.ProteinSequenceType.ToString()))
                    {
                        matchedCompoundList.Add(matchedCompound);
                    }
                }
                else
                {
                    // Uses exact double equality between the hit's mass to match and the result's
                    // mass.
                    if ((resultAttributes != null)
                        && resultAttributes.HasValue(ResultAttribute.ProteinDeconvMassToMatch)
                        && ((double)resultAttributes.Value(ResultAttribute.ProteinDeconvMassToMatch)) == seqResults.mass)
                    {
                        matchedCompoundList.Add(matchedCompound);
                    }
                }
            }

            return matchedCompoundList;
        }

        /// <summary>
        /// Builds the x-range for a compound's zoomed MS image according to its mining algorithm,
        /// then adds the left and right padding. Returns null when the range is inverted;
        /// algorithms not listed throw NotImplementedException.
        /// </summary>
        private IRange GetXZoomRangeForCompound(ICompound compound, IMassSpectrum msSpectrum)
        {
            double xMin = double.MinValue;
            double xMax = double.MinValue;
            switch (compound.CpdMiningAlgorithm)
            {
                case CpdMiningAlgorithm.Spectral:
                case CpdMiningAlgorithm.Spectral_MBF:
                    IResultAttributes resultAttribute = compound;
                    if (resultAttribute.HasValue(ResultAttribute.SignificantIonMz))
                    {
                        xMin = compound.SignificantIonMz;
                        xMax = compound.SignificantIonMz;
                    }

                    break;
                case CpdMiningAlgorithm.Classic:
                    // Starts inverted, from the upper limit down to the lower, so the special
                    // peaks narrow it to their span: limits 100 to 1000 with special peaks at 300
                    // and 305 give 300 to 305.
                    xMin = msSpectrum.Limits.MeasuredXMax;
                    xMax = msSpectrum.Limits.MeasuredXMin;

                    for (int cnt = 0; cnt < msSpectrum.PeakList.Count; cnt++)
                    {
                        if (msSpectrum.PeakList[cnt].IsSpecial)
                        {
                            if (msSpectrum.PeakList[cnt].CenterX < xMin)
                            {
                                xMin = msSpectrum.PeakList[cnt].CenterX;
                            }

                            if (msSpectrum.PeakList[cnt].CenterX > xMax)
                            {
                                xMax = msSpectrum.PeakList[cnt].CenterX;
                            }
                        }
                    }
                    break;

                case CpdMiningAlgorithm.MFECpdEicMoleculeFeature:
                case CpdMiningAlgorithm.MFECpdEic:
                case CpdMiningAlgorithm.MFE:
                    {
                        // MFE compounds use the m/z zoom range stored in their details, or the
                        // spectrum limits when there is none.
                        MFECpdDetails cpdDetails = compound.GetCpdDetails(typeof(FindCpdsMassHunter)) as MFECpdDetails;
                        if (cpdDetails != null && cpdDetails.MzZoomRange != null)
                        {
                            var mzZoomRange = cpdDetails.MzZoomRange;
                            xMin = mzZoomRange.Min;
                            xMax = mzZoomRange.Max;
                        }
                        else
                        {
                            xMin = msSpectrum.Limits.XMin;
                            xMax = msSpectrum.Limits.XMax;
                        }
                        break;
                    }
                case CpdMiningAlgorithm.MFEProtein:
                case CpdMiningAlgorithm.MFEProteinDecon:
                case CpdMiningAlgorithm.BBCid:
                case CpdMiningAlgorithm.PeakGroupAllIons:
                    xMin = msSpectrum.Limits.XMin;
                    xMax = msSpectrum.Limits.XMax;
                    break;

                default:
                    throw new NotImplementedException(compound.CpdMiningAlgorithm.ToString());
            }

            xMin = xMin - m_compoundReportSettings.LeftZoomPadding;
            xMax = xMax + m_compoundReportSettings.RightZoomPadding;

            // If ShowZoomedInMSSpectrum is checked, but FindCompound finds nothing, short-circuit, there is no zoom
            if (xMin > xMax)
            {
                return null;
            }
            
            return new MinMaxRange(xMin, xMax);
        }

        /// <summary>
        /// Takes the union of MatchZoom windows around the matched compound masses, plus padding:
        /// masses 148000 and 150000 give 147650 to 150350 before padding. A non-null list must hold
        /// at least one compound; a null list keeps the spectrum limits.
        /// </summary>
        private IRange GetDeconvXZoomRangeForCompounds(IMassSpectrum msSpectrum, List<IDataItem> matchingCompounds)
        {
            double xMin = msSpectrum.Limits.XMin;
            double xMax = msSpectrum.Limits.XMax;
            
            if (matchingCompounds != null)
            {
                ICompound firstCompound = matchingCompounds[0].DataObj as ICompound;
                xMin = firstCompound.Mass - MatchZoom;
                xMax = firstCompound.Mass + MatchZoom;
                for (int cnt = 1; cnt < matchingCompounds.Count; cnt++)
                {
                    ICompound nextCompound = matchingCompounds[cnt].DataObj as ICompound;
                    xMin = Math.Min(xMin, nextCompound.Mass - MatchZoom);
                    xMax = Math.Max(xMax, nextCompound.Mass + MatchZoom);
                }
            }

            xMin = xMin - m_compoundReportSettings.LeftZoomPadding;
            xMax = xMax + m_compoundReportSettings.RightZoomPadding;
            
            if (xMin > xMax)
            {
                return null;
            }

            return new MinMaxRange(xMin, xMax);
        }

        /// <summary>
        /// Finds the tallest peak, within regionToSearch or over the whole spectrum, and returns
        /// its id with a zoom range around the sub-peaks near it. Returns -1 when no peak is found
        /// or none of its neighbours pass the height and compound-mass filters; the range then
        /// falls back to the spectrum limits plus padding.
        /// </summary>
        private int GetMostAbundant(IMassSpectrum msSpectrum, out MinMaxRange xZoomRange, out double mostAbundantX, IRange regionToSearch = null, IEnumerable<int> compoundMasses = null)
        {
            mostAbundantX = -1;
            int peakID = -1;

            double xMin = msSpectrum.Limits.XMin;
            double xMax = msSpectrum.Limits.XMax;

            if (regionToSearch != null)
            {
                // The region search returns an index, which is converted to a peak id; the
                // whole-spectrum search returns an id directly.
                int mostAbundantPeakIndex = msSpectrum.PeakList.PeakWithMaxAttribute(ResultAttribute.Height, regionToSearch);
                if (mostAbundantPeakIndex >= 0)
                {
                    peakID = msSpectrum.PeakList.IDFromIndex(mostAbundantPeakIndex);
                }
            }
            else
            {
                var largestPeakIndexes = msSpectrum.PeakList.MostSignificantPeaks(ResultAttribute.Height, SignificantPeaks.MostPositive, 1);
                if (largestPeakIndexes.Count > 0)
                {
                    peakID = largestPeakIndexes[0];
                }
            }

            if (peakID >= 0)
            {
                IPeak mostAbundantPeak = msSpectrum.PeakList.PeakWithID(peakID);
                if (mostAbundantPeak != null)
                {
                    mostAbundantX = mostAbundantPeak.CenterX;
                    double searchMin = mostAbundantX - MostAbundantSubPeakZoomSearchMinus;
                    double searchMax = mostAbundantX + MostAbundantSubPeakZoomSearchPlus;
                    // For example, a top peak at 148000 with height 1000000 searches 145000 to
                    // 153000 for peaks taller than 20000.
                    double subPeakThreshold = mostAbundantPeak.Height * SubPeakZoomThreshold * 0.01;
                    
                    // compounds are masses have limited precision; if peak.CenterX has greater precision we could filter our a peak that is in the bounds of the compound
                    // we address this problem by writing a reduced precision hash of the masses and filtering by that
                    int precision = PrecisionLibrary.GetPrecisionDigits(DataValueType.CommonValues, DataUnit.Mass);
                    double exponent = Math.Pow(10, precision);

                    // Peaks must pass the height cutoff and lie in the window. When masses are
                    // given, they must also truncate to a compound mass at the same precision as
                    // WriteZoomedSpectra uses.
                    var query
                        = from peak
                          in msSpectrum.PeakList.Peaks
                          let peakMass = (int)(peak.CenterX * exponent)
                          where peak.Height > subPeakThreshold
                                && peak.CenterX >= searchMin
                                && peak.CenterX <= searchMax
                                && (compoundMasses == null || compoundMasses.Contains(peakMass))  // only peaks that correspond to compounds are relevant
                          select peak;

                    // With qualifying peaks at 146500, 148000 and 149600, the range becomes 145500
                    // to 150600 before padding; the top peak itself need not qualify.
                    if (query.Any())
                    {
                        double minX = query.Min(peak => peak.CenterX);
                        xMin = minX - MostAbundantSubPeakZoomMinus;
                        double maxX = query.Max(peak => peak.CenterX);
                        xMax = maxX + MostAbundantSubPeakZoomPlus;
                    }
                    else
                    {
                        peakID = -1;
                        mostAbundantX = -1;
                    }
                }
            }

            xMin = xMin - m_compoundReportSettings.LeftZoomPadding;
            xMax = xMax + m_compoundReportSettings.RightZoomPadding;

            // Null only when the padding leaves the range inverted.
            xZoomRange = xMin <= xMax ? new MinMaxRange(xMin, xMax) : null;
            return peakID;
        }

        /// <summary>
        /// True when more than one analysis is selected.
        /// </summary>
        private bool IsMultiFileReport(IDataItem[] selectedAnalysis)
        {
            if (selectedAnalysis.Length > 1)
            {
                return true;
            }
            return false;
        }

        #endregion Method implementations

    }

}
