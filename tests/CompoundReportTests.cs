/*
 * Tests the compound report through the XSL engine on the example data, reading the kept
 * Report.xml to check which compounds, details and images it holds. Run clears Intermediate so
 * that exactly one report folder remains, selects the XSL template by name, applies a settings
 * edit and saves the report. LoadProtein1 rewrites Protein1.d's Analysis.xml before loading it, so
 * a test can add or strip results. The cases cover database hits, images and fragments, sort
 * order, the identified-only filter and a template that overrides it, the intact protein walkup
 * template with sequence and worklist targets, and a selection with nothing to show.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Host;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class CompoundReportTests
    {
        /// <summary>
        /// Runs the compound report on the analysis (Sample1.d when null) with the XSL engine and
        /// the compound template named, saving it; returns Report.xml of the kept intermediate folder.
        /// </summary>
        private static XmlDocument Run(ExampleHost host, IDataItem analysis, string template, Action<CompoundReportSettings> set = null)
        {
            // Deleting Intermediate first matters because some tests call Run twice, and the
            // Single() below would throw if two report folders were left.
            string intermediate = Path.Combine(host.Folder, "Intermediate");
            if (Directory.Exists(intermediate))
                Directory.Delete(intermediate, true);
            // The engine and the template name are set on the host's report template parameter set
            // before the generator is built. The name is given without an extension: the tests
            // pass "AllInTable" after writing AllInTable.xslt into ReportTemplates.
            PSetReportTemplateSelection templates = (PSetReportTemplateSelection)host.AppState.GetParameterSet(QualDAMethod.ParamKeyReportStyleselection);
            ((AvailableReportTemplates)templates.PSetAvailableReportTemplates).Engine = ReportTemplateEngine.XSL;
            templates.CompoundReportTemplateXSL = template;
            host.KeepIntermediateReports();
            PrintQualReportOptions print = new PrintQualReportOptions { SaveReport = true, SpecifiedReportDirectory = Path.Combine(host.Folder, "reports") };
            CompoundReportSettings settings = new CompoundReportSettings();
            // The edit is applied to a fresh CompoundReportSettings for each run, before the
            // generator is built, so settings from one run never carry over to the next.
            if (set != null)
                set(settings);
            CompoundReportGenerator generator = new CompoundReportGenerator(host.AppState, print, settings, new CommonReportSettings(),
                new[] { analysis ?? host.Analyses[0] });
            generator.WaitTillExcelIsDone = true;
            string output = ExampleHost.CaptureConsole(generator.GenerateCompoundReport);
            // Confirms that the XSL engine was the one called, as the selection above asks.
            Assert.Contains("XSLReportEngine: save", output);
            XmlDocument report = new XmlDocument();
            // Single() asserts that exactly one report folder exists. The loaded document's
            // BaseURI is what AssertImage later uses to locate images.
            report.Load(Path.Combine(Directory.GetDirectories(intermediate).Single(), "Report.xml"));
            return report;
        }

        /// <summary>
        /// Loads Protein1.d after the edit of its Analysis.xml.
        /// </summary>
        private static IDataItem LoadProtein1(ExampleHost host, Action<XmlDocument> edit)
        {
            string file = Path.Combine(host.Folder, "Protein1.d", "Analysis.xml");
            XmlDocument analysis = new XmlDocument();
            analysis.Load(file);
            edit(analysis);
            analysis.Save(file);
            return host.AppState.LoadAnalysis(Path.GetDirectoryName(file));
        }

        private static string[] Texts(XmlDocument report, string xpath)
        {
            return report.SelectNodes(xpath).Cast<XmlNode>().Select(node => node.InnerText).ToArray();
        }

        private static void AssertImage(XmlDocument report, string xpath)
        {
            // Image paths in Report.xml are relative to Report.xml's own folder, which is taken
            // from the document's BaseURI. A file over 1000 bytes counts as a drawn image, and the
            // xpath doubles as the failure message.
            string file = Path.Combine(Path.GetDirectoryName(new Uri(report.BaseURI).LocalPath), report.SelectSingleNode(xpath).InnerText);
            Assert.True(new FileInfo(file).Length > 1000, xpath);
        }

        [Fact]
        public void CompoundWithDatabaseHitAndSpectrumGetsItsDetailsAndImages()
        {
            using (ExampleHost host = new ExampleHost())
            {
                XmlDocument report = Run(host, null, "CompoundReport", settings => settings.ShowLibrarySpectrum = settings.ShowDifferenceSpectrum = true);
                // Details are found by the compound's ItemID. The // in the hit path matches
                // database hits at any depth under the search results.
                const string caffeine = "/Report/Compounds/CompoundDetails[ItemID=7]";

                Assert.Equal(new[] { "Caffeine", "Isocaffeine" }, Texts(report, caffeine + "/CpdDbSearchResults//CpdDbSearchHit/CompoundName"));
                AssertImage(report, caffeine + "/CompoundSpectra/MSSpectrum/PlotImage/File");
                AssertImage(report, caffeine + "/CompoundSpectra/MSSpectrum/ZoomedPlotImage/File");
                // The co-elution plot of the all-ions chromatograms, through the host's plug-in control.
                AssertImage(report, caffeine + "/CompoundChromatograms/PlotImage[last()]/File");
                AssertImage(report, caffeine + "/DiffSpectrumImage/File");
                // The fragment table and the merged identification list are checked in document
                // order.
                Assert.Equal(new[] { "138.0662", "110.0713" }, Texts(report, caffeine + "/FragmentTable/FragmentIon/FragmentMz"));
                Assert.Equal(new[] { "Caffeine", "Isocaffeine" }, Texts(report, caffeine + "/CombinedIDResults/MergedIDHit/CompoundName"));
                // With no filter set, all three compounds are shown and the message says so.
                Assert.Equal("Showing 3 of 3 compounds", report.SelectSingleNode("/Report/HiddenCpdsMessage").InnerText);
            }
        }

        [Fact]
        public void TableAndDetailsFollowTheSortSetting()
        {
            using (ExampleHost host = new ExampleHost())
            {
                XmlDocument report = Run(host, null, "CompoundReport", settings =>
                {
                    settings.SortCpdTableBy = ResultAttribute.Mass;
                    settings.SortIncreasing = false;
                });

                // Sorting by mass in decreasing order puts the table and the details in the same
                // order, so the details follow the table's sort rather than ItemID order.
                Assert.Equal(new[] { "16", "7", "13" }, Texts(report, "/Report/CompoundTable/Compound/ItemID"));
                Assert.Equal(new[] { "16", "7", "13" }, Texts(report, "/Report/Compounds/CompoundDetails/ItemID"));
            }
        }

        [Fact]
        public void IdentifiedOnlyFilterDropsUnidentifiedCompoundsUnlessTheTemplateKeepsThemInTheTable()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // Compound 16 has no identification. The identified-only setting drops it from the
                // table as well, and the message counts 2 of 3.
                XmlDocument report = Run(host, null, "CompoundReport", settings => settings.ExcludeUnIdentifiedCompoundsDetails = true);
                Assert.Equal(new[] { "7", "13" }, Texts(report, "/Report/CompoundTable/Compound/ItemID"));
                Assert.Equal("Showing 2 of 3 compounds", report.SelectSingleNode("/Report/HiddenCpdsMessage").InnerText);

                string templates = Path.Combine(host.Folder, "ReportTemplates");
                // The copy declares the variable ExcludeUnIdentifiedCompoundsFromCompoundTable as
                // false just before xsl:output. With it, all compounds stay in the table while the
                // details still drop compound 16.
                File.WriteAllText(Path.Combine(templates, "AllInTable.xslt"), File.ReadAllText(Path.Combine(templates, "CompoundReport.xslt"))
                    .Replace("<xsl:output", "<xsl:variable name=\"ExcludeUnIdentifiedCompoundsFromCompoundTable\" select=\"false\"/><xsl:output"));
                report = Run(host, null, "AllInTable", settings => settings.ExcludeUnIdentifiedCompoundsDetails = true);
                Assert.Equal(new[] { "7", "13", "16" }, Texts(report, "/Report/CompoundTable/Compound/ItemID"));
                Assert.Equal(new[] { "7", "13" }, Texts(report, "/Report/Compounds/CompoundDetails/ItemID"));
            }
        }

        [Fact]
        public void WalkupVariantIsTakenForItsTemplate()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // Protein1.d is loaded unchanged. The walkup template adds protein sample
                // information, deconvolution plots, sequence coverage and target sequence rows,
                // none of which the plain compound template produces for the same analysis.
                IDataItem protein = host.AppState.LoadAnalysis(Path.Combine(host.Folder, "Protein1.d"));
                XmlDocument report = Run(host, protein, "IntactProteinWalkup");

                Assert.Equal("Intact protein", report.SelectSingleNode("/Report/ProteinSampleInformationTable/MethodName").InnerText);
                AssertImage(report, "/Report/Compounds/CompoundDetails/OverlaidDeconvSpectrum/PlotFile");
                AssertImage(report, "//ZoomedDeconvLightChainPlotImage/File");
                AssertImage(report, "/Report/SequenceCoverage/SequenceImage/File");
                // The target list holds both chains, the heavy chain twice, plus an unmatched
                // mass. The next assert reduces each row's text to the True or False it contains,
                // or to empty for the unmatched row.
                Assert.Equal(new[] { "mAb-1 light chain", "mAb-1 heavy chain", "mAb-1 heavy chain", "148057.2 [UNMATCHED]" },
                    Texts(report, "/Report/TargetSequences/Sequence/Sequence"));
                Assert.Equal(new[] { "False", "True", "True", "" }, Texts(report, "/Report/TargetSequences/Sequence").Select(row =>
                    row.Contains("True") ? "True" : row.Contains("False") ? "False" : "").ToArray());
                Assert.Equal(new[] { "Pyroglutamate and C-terminal lysine", "Antibody glycoforms" }, Texts(report, "/Report/ModificationProfileTable/ProfileName"));

                // The same analysis run with CompoundReport has none of the walkup elements, so
                // the walkup output depends on the template chosen.
                report = Run(host, protein, "CompoundReport");
                Assert.Null(report.SelectSingleNode("/Report/ProteinSampleInformationTable"));
                Assert.Null(report.SelectSingleNode("//OverlaidDeconvSpectrum"));
            }
        }

        [Fact]
        public void WalkupWithoutSequenceResultsListsTheWorklistTargetsByName()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // Every SequenceResult is removed, and a Worklist element with prefix Masses is
                // inserted before the Chromatogram. Setting the matching source to Worklist then
                // makes sequence matching take its targets from that element.
                IDataItem protein = LoadProtein1(host, analysis =>
                {
                    foreach (XmlNode result in analysis.SelectNodes("/Analysis/SequenceResult"))
                        result.ParentNode.RemoveChild(result);
                    XmlElement masses = analysis.CreateElement("Worklist");
                    masses.SetAttribute("Prefix", "Masses");
                    masses.SetAttribute("Value", "148057.2");
                    analysis.DocumentElement.InsertBefore(masses, analysis.SelectSingleNode("/Analysis/Chromatogram"));
                });
                ((MatchingSource)host.AppState.GetParameterSet(QualDAMethod.ParamKeySequenceMatching_Source)).Source = MatchSource.Worklist;

                // Worklist masses are written with a point whatever the machine's culture.
                CultureInfo culture = CultureInfo.CurrentCulture;
                // The German culture writes decimals with a comma, so a mass handled through the
                // current culture would come out differently. The finally block restores the
                // culture even when Run throws.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                XmlDocument report;
                try { report = Run(host, protein, "IntactProteinWalkup"); }
                finally { CultureInfo.CurrentCulture = culture; }

                // Without sequence results every target is unmatched: the worklist mass comes
                // first, then the sequences by name. Only the glycoform profile remains in the
                // modification table.
                Assert.Equal(new[] { "148057.2 [UNMATCHED]", "mAb-1 light chain [UNMATCHED]", "mAb-1 heavy chain [UNMATCHED]" }, Texts(report, "/Report/TargetSequences/Sequence/Sequence"));
                Assert.Equal(new[] { "Antibody glycoforms" }, Texts(report, "/Report/ModificationProfileTable/ProfileName"));
            }
        }

        [Fact]
        public void WalkupGraphicsOfASequenceGoToItsLastCompoundWhoseDetailsAreShown()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // Cpd 1 (light chain) and Cpd 2 (heavy chain) identified, Cpd 3 (heavy chain, last) not.
                IDataItem protein = LoadProtein1(host, analysis =>
                {
                    // Adding a DbHits hit to compounds 1 and 2 makes them identified, while
                    // compound 3 gets no hit.
                    foreach (XmlElement compound in analysis.SelectNodes("/Analysis/Compound[@Number<3]"))
                        compound.InnerXml += "<DbHits><Hit CompoundName=\"mAb-1\"/></DbHits>";
                });

                // With identified-only details, compound 3's details are dropped. Each sequence's
                // graphics then go to compounds 1 and 2, whose details are still shown, giving two
                // SequenceCompoundTable elements.
                XmlDocument report = Run(host, protein, "IntactProteinWalkup", settings => settings.ExcludeUnIdentifiedCompoundsDetails = true);

                Assert.Equal(2, report.SelectNodes("/Report/Compounds/CompoundDetails").Count);
                Assert.Equal(2, report.SelectNodes("/Report/Compounds/CompoundDetails/SequenceCompoundTable").Count);
            }
        }

        [Fact]
        public void ReportWithNothingToShowFailsWithAMessage()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // The chained assignment sets all eight show flags to false, which leaves nothing
                // to report.
                MSDAApplicationException error = Assert.Throws<MSDAApplicationException>(() => Run(host, null, "CompoundReport", settings =>
                    settings.ShowCompoundTable = settings.ShowCpdChroms = settings.ShowFullMSSpectrum = settings.ShowZoomedInMSSpectrum =
                    settings.ShowFullMSMSSpectrum = settings.ShowMSPeakTable = settings.ShowMSMSPeakTable = settings.ShowPredictedIsotopeTable = false));
                // The user message names the data file whose report failed, followed by the
                // reason.
                Assert.Equal("Report generation failed for Sample1.d: No data is selected for the report.", error.UserMessages[0].Message);
            }
        }
    }
}
