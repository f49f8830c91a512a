/*
 * Integration tests for ReportGenerator on the ExampleHost sample: each destination and content
 * choice is run, and the files it leaves in the host folder are read back. Run builds a
 * ReportCommand, applies an optional setter, and reports either the given items or all analyses;
 * it captures console output and, at 95 percent progress, records the intermediate files. As the
 * assertions show, a run whose default name is taken gets .1, .2 and so on inserted before the
 * extension. Into turns off default naming and points the output at a path under the host folder,
 * and Values reads element or child text from an XML output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Host;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class ReportGeneratorTests
    {
        // Returns the engine's console lines; files gets the intermediate files present when the engine is about to start.
        private static string Run(ExampleHost host, ReportDestination destination, ReportContents contents,
            Action<ReportCommand> set = null, IDataItem[] items = null, List<string> files = null, bool cancel = false)
        {
            ReportCommand command = new ReportCommand { SelectedDestination = destination, SelectedContents = contents };
            // The setter runs after destination and contents are set, so it can override them.
            set?.Invoke(command);
            // cancel is set on the indicator before generation starts.
            ReportGenerator generator = new ReportGenerator { CancelIndicator = new CancelIndicator { Cancel = cancel } };
            generator.ProgressEvent += (sender, e) =>
            {
                // At 95 percent the file names in Intermediate and all its subfolders are
                // recorded, without their paths.
                if (e.PercentComplete == 95 && files != null)
                    files.AddRange(Directory.GetFiles(Path.Combine(host.Folder, "Intermediate"), "*", SearchOption.AllDirectories).Select(Path.GetFileName));
            };
            IAnalysis[] analyses = host.Analyses.Select(item => (IAnalysis)item.DataObj).ToArray();
            return ExampleHost.CaptureConsole(() =>
            {
                // Explicit items replace the analyses as the input when they are given.
                if (items != null) generator.GenerateReport(host.AppState, command, items);
                else generator.GenerateReport(host.AppState, command, analyses);
            });
        }

        private static string Text(ExampleHost host, params string[] path)
        {
            return File.ReadAllText(Path.Combine(host.Folder, Path.Combine(path)));
        }

        private static Action<ReportCommand> Into(ExampleHost host, string folder)
        {
            return command => { command.UseDefaultFilename = false; command.DestinationPath = Path.Combine(host.Folder, folder); };
        }

        private static IEnumerable<string> Values(ExampleHost host, string file, string element, string child)
        {
            // With child null the element's own text is used; a missing child gives null through
            // the string cast.
            return XDocument.Load(Path.Combine(host.Folder, file)).Descendants(element).Select(node => (string)(child == null ? node : node.Element(child)));
        }

        [Fact]
        public void FileHoldsSampleInfoCompoundTableAndSpectraUnderNumberedDefaultNames()
        {
            using (ExampleHost host = new ExampleHost())
            {
                Run(host, ReportDestination.File, ReportContents.AllResults);
                Run(host, ReportDestination.File, ReportContents.CompoundTable);
                // A tab delimiter produces a TXT file, according to the assertion below.
                Run(host, ReportDestination.File, ReportContents.MassSpectra, command => command.Delimiter = "\t");

                string all = Text(host, "Sample1.CSV");
                // The combined file holds sample information, a compound row, a spectrum title and
                // a peak row.
                Assert.True(new[] { "Sample Name,Mix A", "Caffeine,194.0804,1.4", "+ Scan (1.52 min)", "138.066,2100" }.All(all.Contains));
                Assert.StartsWith("CompoundName,Mass,", Text(host, "Sample1.1.CSV"));
                Assert.Contains("195.088\t18500", Text(host, "Sample1.TXT"));
            }
        }

        [Fact]
        public void MzDataHoldsTheSelectedSpectraOrTheWholeAnalysis()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // An empty file takes the default name first, so both runs write numbered names,
                // .1 and .2.
                File.WriteAllText(Path.Combine(host.Folder, "Sample1.MZDATA.XML"), string.Empty);
                Run(host, ReportDestination.ResultsMzDataFile, ReportContents.MassSpectra, null, new[] { host.Item("+ Scan (1.52 min)") });
                // Entire_Analysis exports every spectrum of the analysis, not only the selected
                // items.
                Run(host, ReportDestination.ResultsMzDataFile, ReportContents.MassSpectra, command => command.ResultsToInclude = ContentToInclude.Entire_Analysis);

                Assert.Single(Values(host, "Sample1.MZDATA.1.XML", "spectrum", null));
                Assert.Equal(((Analysis)host.Analyses[0].DataObj).Spectra.Count, Values(host, "Sample1.MZDATA.2.XML", "spectrum", null).Count());
            }
        }

        [Fact]
        public void HtmlExcelWritesTheReportXmlOfAllResultsAndOfMSActuals()
        {
            using (ExampleHost host = new ExampleHost())
            {
                Run(host, ReportDestination.HTMLExcel, ReportContents.AllResults);
                Run(host, ReportDestination.HTMLExcel, ReportContents.MSActuals, command => command.DataItemID = host.Analyses[0].ItemID);

                string report = Path.Combine("Sample1 exported data", "Report.xml");
                // The third Compound has no CompoundName element and reads as null.
                Assert.Equal(new[] { "Caffeine", "Paracetamol", null }, Values(host, report, "Compound", "CompoundName"));
                Assert.Equal(new[] { "1.52", "3.05", "4.2" }, Values(host, report, "ChromPeak", "X").Take(3));
                // Distinct keeps the order in which values first appear, so -1 must come first.
                Assert.Equal(new[] { "-1", "1", "2" }, Values(host, report, "SpecPeak", "CompoundID").Distinct());
                Assert.Single(Values(host, report, "Summary", "Items"));
                // The MSActuals report goes to Sample1.XML, apart from the exported-data folder.
                Assert.Equal(new[] { "Gas Temp", "Vcap" }, Values(host, "Sample1.XML", "MSActuals", "DisplayName"));
            }
        }

        [Fact]
        public void FullSampleInformationOfTwoAnalysesKeepsEachItsOwnItemNumber()
        {
            using (ExampleHost host = new ExampleHost())
            {
                IAnalysis[] analyses = { (IAnalysis)host.Analyses[0].DataObj, (IAnalysis)host.LoadCopyOfSample1("Sample2").DataObj };
                ReportCommand command = new ReportCommand { SelectedDestination = ReportDestination.HTMLExcel, SelectedContents = ReportContents.SampleInfo };
                Into(host, "Both.XML")(command);
                // Calls the generator directly rather than through Run, so that both analyses go
                // into one command and one file.
                new ReportGenerator { CancelIndicator = new CancelIndicator() }.GenerateReport(host.AppState, command, analyses);

                // Each analysis keeps its own item number, 1 and 2, in both tables.
                Assert.Equal(new[] { "1", "2" }, Values(host, "Both.XML", "SampleInformationTable", "ItemID"));
                Assert.Equal(new[] { "1", "2" }, Values(host, "Both.XML", "MSActuals", "ItemID").Distinct());
            }
        }

        [Fact]
        public void PrinterAndScreenWriteReportXmlInTheDestinationFolder()
        {
            using (ExampleHost host = new ExampleHost())
            {
                Run(host, ReportDestination.Printer, ReportContents.DaMethod, Into(host, "printed"));
                Run(host, ReportDestination.Screen, ReportContents.AcqMethod, Into(host, "shown"));

                Assert.Contains("Formula calculator", Values(host, Path.Combine("printed", "Report.xml"), "ParameterSet", "Name"));
                // For the acquisition method, Report.xml has the same text as the sample's
                // acqmethod.xml.
                Assert.Equal(Text(host, "Sample1.d", "AcqData", "acqmethod.xml"), Text(host, "shown", "Report.xml"));
            }
        }

        [Fact]
        public void TemplateDestinationsHandTheIntermediateFilesToTheNamedTemplate()
        {
            using (ExampleHost host = new ExampleHost())
            {
                List<string> files = new List<string>();
                // files is filled during the PDF run only.
                string pdf = Run(host, ReportDestination.PDF, ReportContents.Chromatograms, command => command.ShowOverlayedSignals = true, null, files);
                string xls = Run(host, ReportDestination.XLS, ReportContents.MassSpectra);
                ((PSetReportTemplateSelection)host.AppState.GetParameterSet(QualDAMethod.ParamKeyReportStyleselection)).TableWindowReportTemplate = "Missing";
                MSDAApplicationException error = Assert.Throws<MSDAApplicationException>(() => Run(host, ReportDestination.HTML, ReportContents.CompoundTable));

                // Bitmap names vary, so they are folded to .bmp before sorting; the snapshot holds
                // one image plus the options and report XML.
                Assert.Equal(new[] { ".bmp", "Options.xml", "Report.xml" }, files.Select(file => file.EndsWith(".bmp") ? ".bmp" : file).OrderBy(file => file));
                Assert.Matches("PDF report of .* with template .*PlotWindowReport.xlt", pdf);
                // The XLS console line names the template path from ReportTemplates and the output
                // path Sample1.XLS, joined by to.
                Assert.Contains(Path.Combine(host.Folder, "ReportTemplates", "RawDataReport.xlt") + " to " + Path.Combine(host.Folder, "Sample1.XLS"), xls);
                Assert.Contains("Report Setting:", error.Message);
            }
        }

        [Fact]
        public void FormulaMassAndMSMSTablesAreWrittenFromTheTableObject()
        {
            using (ExampleHost host = new ExampleHost())
            {
                IDataItem spectrum = host.Item("+ Scan (1.52 min) Cpd 1");
                // The formula results are taken from the spectrum's own result list.
                object formulas = ((IFXData)spectrum.DataObj).ResultList.ResultOfType(typeof(IFormulaCalculatorResults));
                PSetMassCalculator calculator = new PSetMassCalculator { BaseFormula = "C8H10N4O2" };
                // Each table content takes its data from TableObject; the three runs write
                // Sample1.XML, Sample1.1.XML and Sample1.2.XML in order.
                Run(host, ReportDestination.HTMLExcel, ReportContents.FormulaResults, command => command.TableObject = new PsetStackAndResults<PSetStandaloneFormulaCalculator,
                    DataAnalysis.FormulaCalculatorResults>(new[] { new PSetStandaloneFormulaCalculator() }, (DataAnalysis.FormulaCalculatorResults)formulas));
                Run(host, ReportDestination.HTMLExcel, ReportContents.MassResults, command => command.TableObject = new PsetStackAndResults<PSetMassCalculator,
                    DataAnalysis.MassCalculatorResults>(new[] { calculator }, new DataAnalysis.Host.MassCalculatorResults(calculator)));
                Run(host, ReportDestination.HTMLExcel, ReportContents.MSMS, command => command.TableObject = spectrum);

                // Formula elements without a Formula child give null and are dropped before the
                // comparison.
                Assert.Equal(new[] { "C8H10N4O2", "C7H6N8O" }, Values(host, "Sample1.XML", "Formula", "Formula").Where(formula => formula != null));
                Assert.Equal(new[] { "C8H10N4O2" }, Values(host, "Sample1.1.XML", "MassCalculator", "BaseFormula"));
                Assert.Equal(new[] { "138.0662", "110.0713" }, Values(host, "Sample1.2.XML", "FormulaMSMSDetails", "MZ"));
            }
        }

        [Fact]
        public void NothingToReportIsAUserMessageAndACancelBeforeTheStartWritesNothing()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // TraceAssociations gives nothing to report here and throws a message containing
                // No report output was created.
                Assert.Contains("No report output was created.", Assert.Throws<MSDAApplicationException>(() => Run(host, ReportDestination.HTMLExcel, ReportContents.TraceAssociations)).Message);
                string[] before = Directory.GetFileSystemEntries(host.Folder);
                // With cancel set before the start, the folder listing must stay exactly the same.
                Run(host, ReportDestination.File, ReportContents.CompoundTable, null, null, null, true);
                Assert.Equal(before, Directory.GetFileSystemEntries(host.Folder));
            }
        }
    }
}
