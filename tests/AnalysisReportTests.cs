/*
 * Tests the analysis report generator on the example data, checking both the console lines the
 * report engines write and the Report.xml kept under Intermediate/<report name>. Options turns on
 * keeping the intermediate folders and points reports into the temporary folder. Run builds a
 * generator that waits for saving to finish, so files exist once GenerateAnalysisReport returns,
 * and Report loads a kept Report.xml by its folder name. The cases cover the chromatogram's peaks
 * and image, an empty selection, one report per data file against one for all, and which engine
 * calls are made.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Host;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class AnalysisReportTests
    {
        /// <summary>
        /// Must be called for each host, because keeping intermediate folders is a parameter set of
        /// that host's app state. Without it Report would find no Report.xml to load.
        /// </summary>
        private static PrintQualReportOptions Options(ExampleHost host)
        {
            host.KeepIntermediateReports();
            return new PrintQualReportOptions { SpecifiedReportDirectory = Path.Combine(host.Folder, "reports") };
        }

        private static string Run(ExampleHost host, PrintQualReportOptions options, AnalysisReportSettings settings, IDataItem[] analyses)
        {
            AnalysisReportGenerator generator = new AnalysisReportGenerator(host.AppState, options, settings,
                new CommonReportSettings(), analyses);
            // Waiting for the save to finish lets the assertions read the written files straight
            // after the call returns.
            generator.WaitTillExcelIsDone = true;
            return ExampleHost.CaptureConsole(generator.GenerateAnalysisReport);
        }

        private static XmlDocument Report(ExampleHost host, string folder)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(host.Folder, "Intermediate", folder, "Report.xml"));
            return doc;
        }

        [Fact]
        public void ReportOfExampleDataHoldsTheChromatogramWithItsPeaksAndImage()
        {
            using (ExampleHost host = new ExampleHost())
            {
                PrintQualReportOptions options = Options(host);
                options.SaveReportToPDF = true;
                string output = Run(host, options, new AnalysisReportSettings(), host.Analyses);

                string template = Path.Combine(host.Folder, "ReportTemplates", "AnalysisReport.xlt");
                Assert.Contains("with template " + template + " as " + Path.Combine(options.SpecifiedReportDirectory, "Sample1_AnalysisReport.pdf"), output);
                XmlDocument doc = Report(host, "Sample1_AnalysisReport");
                // The TIC chromatogram is picked out by its plot title. Its peak X values, noise
                // value and image are then checked against what Sample1.d holds.
                XmlNode tic = doc.SelectSingleNode("/Report/UserChromatograms/Chromatogram[PlotImage/Title='+ TIC Scan']");
                Assert.Equal(new[] { "1.52", "3.05", "4.2" }, tic.SelectNodes("ChromPeakList/ChromPeak/X").Cast<XmlNode>().Select(x => x.InnerText));
                Assert.Equal("410", tic.SelectSingleNode("SignalToNoiseResults/NoiseValue").InnerText);
                // The image path in Report.xml is relative to the intermediate report folder, so
                // it is joined to that folder before it is opened.
                using (Bitmap image = new Bitmap(Path.Combine(host.Folder, "Intermediate", "Sample1_AnalysisReport", tic.SelectSingleNode("PlotImage/File").InnerText)))
                {
                    Assert.True(image.Width > 100 && image.Height > 100);
                }
                // Report.xml also carries the data analysis method's formula calculator
                // parameters, with the element limits written as a single text value.
                Assert.Equal("C(3-60), H(0-120), N(0-10), O(0-15)",
                    doc.SelectSingleNode("/Report/DAMethod/ParameterSets/FormulaCalculator/Parameters/Parameter[Name='Element limits']/Value").InnerText);
                Assert.True(File.Exists(Path.Combine(host.Folder, "Intermediate", "Sample1_AnalysisReport", "Options.xml")));
            }
        }

        [Fact]
        public void ReportWithNothingSelectedEndsInTheNoDataMessage()
        {
            using (ExampleHost host = new ExampleHost())
            {
                PrintQualReportOptions options = Options(host);
                options.SaveReport = true;
                AnalysisReportSettings settings = new AnalysisReportSettings
                {
                    ShowUserChromatograms = false, ShowUserSpectra = false, ShowCpdChromatograms = false, ShowCpdSpectra = false
                };
                string output = null;
                // output is assigned only if Run returns. Since it stays null, the exception must
                // have come before any line was captured.
                MSDAApplicationException error = Assert.Throws<MSDAApplicationException>(() => output = Run(host, options, settings, host.Analyses));

                Assert.Contains("No data is selected for the report.", error.Message);
                Assert.Null(output);
                // Passes when the report folder was never created or holds no files, so nothing
                // was saved.
                Assert.False(Directory.Exists(options.SpecifiedReportDirectory) && Directory.GetFiles(options.SpecifiedReportDirectory).Any());
            }
        }

        [Fact]
        public void SeparateReportPerDataFileMakesOneReportPerAnalysisOtherwiseOneForAll()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // The second analysis is a copy of Sample1.d named Sample2, so both reports hold
                // the same data and differ only in the file name.
                IDataItem[] analyses = { host.Analyses[0], host.LoadCopyOfSample1("Sample2") };
                PrintQualReportOptions options = Options(host);
                options.SaveReport = true;

                string output = Run(host, options, new AnalysisReportSettings(), analyses);
                Assert.Contains("Sample1_AnalysisReport.xls", output);
                Assert.Contains("Sample2_AnalysisReport.xls", output);
                XmlDocument doc = Report(host, "Sample2_AnalysisReport");
                Assert.Equal("Sample2.d", doc.SelectSingleNode("/Report/SampleInformationTable/AnalysisFileName").InnerText);
                // Each separate report counts only its own three user chromatograms. The combined
                // report below counts 6, the sum over both files.
                Assert.Equal("3", doc.SelectSingleNode("/Report/NumOfUserChroms").InnerText);

                options.SeparateReportPerDataFile = false;
                output = Run(host, options, new AnalysisReportSettings(), analyses);
                // With SeparateReportPerDataFile off, both analyses produce a single engine line,
                // and the kept folder is named MultiDataFile_AnalysisReport.
                Assert.Single(output.Trim().Split('\n'));
                doc = Report(host, "MultiDataFile_AnalysisReport");
                Assert.Equal("true", doc.SelectSingleNode("/Report/MultiFileReport").InnerText);
                Assert.Equal(2, doc.SelectNodes("/Report/SampleInformationTable").Count);
                Assert.Equal("6", doc.SelectSingleNode("/Report/NumOfUserChroms").InnerText);
            }
        }

        [Fact]
        public void EngineIsCalledOnlyForTheOutputsAskedAndPreviewOnlyWithPrint()
        {
            using (ExampleHost host = new ExampleHost())
            {
                PrintQualReportOptions options = Options(host);
                options.PrintReport = options.PrintPreview = options.SaveReport = true;
                string[] lines = Run(host, options, new AnalysisReportSettings(), host.Analyses).Trim().Split('\n');
                // The second word of each line names the engine call. Print together with preview
                // gives only "preview", with no separate print call, and save adds a second line
                // after it.
                Assert.Equal(new[] { "preview", "save" }, lines.Select(line => line.Split(' ')[1]));
                Assert.EndsWith(".xls", lines[1].Trim());

                options.PrintReport = options.SaveReport = false;
                // With only PrintPreview left set, nothing at all is written, so preview takes
                // effect only together with PrintReport.
                Assert.Equal(string.Empty, Run(host, options, new AnalysisReportSettings(), host.Analyses));
            }
        }
    }
}
