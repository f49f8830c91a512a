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
        private static ReportCommand Command(ReportDestination destination, ReportContents contents)
        {
            return new ReportCommand { SelectedDestination = destination, SelectedContents = contents };
        }

        /// <summary>
        /// Runs the report on the analyses (or items) and returns the engine's console lines; the
        /// intermediate files seen when the engine is about to start go to intermediate.
        /// </summary>
        private static string Run(ExampleHost host, ReportCommand command, IDataItem[] items = null, List<string> intermediate = null, bool cancel = false)
        {
            ReportGenerator generator = new ReportGenerator { CancelIndicator = new CancelIndicator { Cancel = cancel } };
            generator.ProgressEvent += (sender, e) =>
            {
                string folder = Path.Combine(host.Folder, "Intermediate");
                if (e.PercentComplete == 95 && intermediate != null && Directory.Exists(folder))
                    intermediate.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(Path.GetFileName));
            };
            return ExampleHost.CaptureConsole(() =>
            {
                if (items != null)
                    generator.GenerateReport(host.AppState, command, items);
                else
                    generator.GenerateReport(host.AppState, command, host.Analyses.Select(item => (IAnalysis)item.DataObj).ToArray());
            });
        }

        private static IDataItem Item(ExampleHost host, string title)
        {
            DataItemQueryBuilder query = new DataItemQueryBuilder();
            query.AddCondition(DataItemXMLAttrs.Exists, CompareOptions.Equals, true);
            return host.AppState.QueryForDataItems(query).First(item => item.DisplayPreferences.Description == title);
        }

        private static IEnumerable<string> Values(XDocument report, string element, string child)
        {
            return report.Descendants(element).Select(node => (string)node.Element(child));
        }

        [Fact]
        public void FileHoldsSampleInfoCompoundTableAndSpectraUnderNumberedDefaultNames()
        {
            using (ExampleHost host = new ExampleHost())
            {
                Run(host, Command(ReportDestination.File, ReportContents.AllResults));
                Run(host, Command(ReportDestination.File, ReportContents.CompoundTable));
                ReportCommand tabs = Command(ReportDestination.File, ReportContents.MassSpectra);
                tabs.Delimiter = "\t";
                Run(host, tabs);

                string all = File.ReadAllText(Path.Combine(host.Folder, "Sample1.CSV"));
                Assert.Contains("Sample Name,Mix A", all);
                Assert.Contains("Caffeine,194.0804,1.4,1.65", all);
                Assert.Contains("+ Scan (1.52 min)", all);
                Assert.Contains("138.066,2100", all);
                Assert.StartsWith("CompoundName,Mass,", File.ReadAllText(Path.Combine(host.Folder, "Sample1.1.CSV")));
                Assert.Contains("195.088\t18500", File.ReadAllText(Path.Combine(host.Folder, "Sample1.TXT")));
            }
        }

        [Fact]
        public void MzDataHoldsTheSelectedSpectraOrTheWholeAnalysis()
        {
            using (ExampleHost host = new ExampleHost())
            {
                Run(host, Command(ReportDestination.ResultsMzDataFile, ReportContents.MassSpectra), new[] { Item(host, "+ Scan (1.52 min)") });
                ReportCommand whole = Command(ReportDestination.ResultsMzDataFile, ReportContents.MassSpectra);
                whole.ResultsToInclude = ContentToInclude.Entire_Analysis;
                Run(host, whole);

                XDocument selected = XDocument.Load(Path.Combine(host.Folder, "Sample1.MZDATA.XML"));
                Assert.Equal(new[] { "+ Scan (1.52 min)" }, selected.Descendants("userParam").Select(param => (string)param.Attribute("value")));
                XDocument analysis = XDocument.Load(Path.Combine(host.Folder, "Sample1.MZDATA.1.XML"));
                Assert.Equal(((Analysis)host.Analyses[0].DataObj).Spectra.Count, analysis.Descendants("spectrum").Count());
            }
        }

        [Fact]
        public void HtmlExcelWritesTheReportXmlOfAllResultsAndOfMSActuals()
        {
            using (ExampleHost host = new ExampleHost())
            {
                Run(host, Command(ReportDestination.HTMLExcel, ReportContents.AllResults));
                ReportCommand actuals = Command(ReportDestination.HTMLExcel, ReportContents.MSActuals);
                actuals.DataItemID = host.Analyses[0].ItemID;
                Run(host, actuals);

                XDocument report = XDocument.Load(Path.Combine(host.Folder, "Sample1 exported data", "Report.xml"));
                Assert.Equal("Mix A", (string)report.Descendants("SampleName").Single());
                Assert.Equal(new[] { "Caffeine", "Paracetamol", null }, Values(report, "Compound", "CompoundName"));
                Assert.Equal(new[] { "1.52", "3.05", "4.2" }, report.Descendants("ChromPeak").Where(peak => (string)peak.Element("Title") == "+ TIC Scan").Select(peak => (string)peak.Element("X")));
                Assert.Equal("1", report.Descendants("SpecPeak").First(peak => (string)peak.Element("Title") == "+ Scan (1.52 min) Cpd 1").Element("CompoundID").Value);
                Assert.NotNull(report.Root.Element("Summary"));
                Assert.Equal(new[] { "Gas Temp", "Vcap" }, Values(XDocument.Load(Path.Combine(host.Folder, "Sample1.XML")), "MSActuals", "DisplayName"));
            }
        }

        [Fact]
        public void PrinterAndScreenWriteReportXmlInTheDestinationFolder()
        {
            using (ExampleHost host = new ExampleHost())
            {
                ReportCommand method = Command(ReportDestination.Printer, ReportContents.DaMethod);
                method.UseDefaultFilename = false;
                method.DestinationPath = Path.Combine(host.Folder, "printed");
                Run(host, method);
                ReportCommand acquisition = Command(ReportDestination.Screen, ReportContents.AcqMethod);
                acquisition.UseDefaultFilename = false;
                acquisition.DestinationPath = Path.Combine(host.Folder, "shown");
                Run(host, acquisition);

                XDocument report = XDocument.Load(Path.Combine(host.Folder, "printed", "Report.xml"));
                Assert.Contains("Formula calculator", Values(report, "ParameterSet", "Name"));
                Assert.Equal(File.ReadAllText(Path.Combine(host.Folder, "Sample1.d", "AcqData", "acqmethod.xml")),
                    File.ReadAllText(Path.Combine(host.Folder, "shown", "Report.xml")));
            }
        }

        [Fact]
        public void TemplateDestinationsHandTheIntermediateFilesToTheNamedTemplate()
        {
            using (ExampleHost host = new ExampleHost())
            {
                List<string> files = new List<string>();
                ReportCommand plots = Command(ReportDestination.PDF, ReportContents.Chromatograms);
                plots.ShowOverlayedSignals = true;
                string pdf = Run(host, plots, null, files);
                string xls = Run(host, Command(ReportDestination.XLS, ReportContents.MassSpectra));
                ((PSetReportTemplateSelection)host.AppState.GetParameterSet(QualDAMethod.ParamKeyReportStyleselection)).TableWindowReportTemplate = "Missing";
                string html = null;
                MSDAApplicationException error = Assert.Throws<MSDAApplicationException>(() => html = Run(host, Command(ReportDestination.HTML, ReportContents.CompoundTable)));

                Assert.Contains("Report.xml", files);
                Assert.Contains("Options.xml", files);
                Assert.Contains(files, file => file.EndsWith(".bmp"));
                Assert.Contains("PDF report of ", pdf);
                Assert.Contains("PlotWindowReport.xlt", pdf);
                Assert.Contains("with template " + Path.Combine(host.Folder, "ReportTemplates", "RawDataReport.xlt") + " to " + Path.Combine(host.Folder, "Sample1.XLS"), xls);
                Assert.Contains("Report Setting:", error.Message);
                Assert.Null(html);
            }
        }

        [Fact]
        public void TableContentsAreWrittenFromTheirTableObjects()
        {
            using (ExampleHost host = new ExampleHost())
            {
                IDataItem spectrum = Item(host, "+ Scan (1.52 min) Cpd 1");
                ReportCommand formulas = Command(ReportDestination.HTMLExcel, ReportContents.FormulaResults);
                formulas.TableObject = new PsetStackAndResults<PSetStandaloneFormulaCalculator, DataAnalysis.FormulaCalculatorResults>(new[] { new PSetStandaloneFormulaCalculator() },
                    (DataAnalysis.FormulaCalculatorResults)((IFXData)spectrum.DataObj).ResultList.ResultOfType(typeof(IFormulaCalculatorResults)));
                Run(host, formulas);
                PSetMassCalculator calculator = new PSetMassCalculator { BaseFormula = "C8H10N4O2" };
                ReportCommand masses = Command(ReportDestination.HTMLExcel, ReportContents.MassResults);
                masses.TableObject = new PsetStackAndResults<PSetMassCalculator, DataAnalysis.MassCalculatorResults>(new[] { calculator }, new DataAnalysis.Host.MassCalculatorResults(calculator));
                Run(host, masses);
                ReportCommand msms = Command(ReportDestination.HTMLExcel, ReportContents.MSMS);
                msms.TableObject = spectrum;
                Run(host, msms);

                Assert.Equal(new[] { "C8H10N4O2", "C7H6N8O" }, Values(XDocument.Load(Path.Combine(host.Folder, "Sample1.XML")), "Formula", "Formula").Where(formula => formula != null));
                Assert.Equal("C8H10N4O2", (string)XDocument.Load(Path.Combine(host.Folder, "Sample1.1.XML")).Descendants("BaseFormula").Single());
                Assert.Equal(new[] { "138.0662", "110.0713" }, Values(XDocument.Load(Path.Combine(host.Folder, "Sample1.2.XML")), "FormulaMSMSDetails", "MZ"));
            }
        }

        [Fact]
        public void NothingToReportIsAUserMessageAndACancelBeforeTheStartWritesNothing()
        {
            using (ExampleHost host = new ExampleHost())
            {
                MSDAApplicationException error = Assert.Throws<MSDAApplicationException>(() => Run(host, Command(ReportDestination.HTMLExcel, ReportContents.TraceAssociations)));
                Assert.Contains("No report output was created.", error.Message);
                string[] before = Directory.GetFileSystemEntries(host.Folder);
                Run(host, Command(ReportDestination.File, ReportContents.CompoundTable), null, null, true);
                Assert.Equal(before, Directory.GetFileSystemEntries(host.Folder));
            }
        }
    }
}
