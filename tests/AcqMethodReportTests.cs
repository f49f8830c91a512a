/*
 * Tests the acquisition method report generator against a fresh copy of the example data in each
 * test, reading the lines the report engines write to the console to see which outputs were asked
 * for, with which method file, template and target name. Generator sends reports into the
 * temporary folder and, given no analyses, reports every analysis the host loaded. The cases cover
 * saving to .xls and .pdf, numbering around an existing report, preview against printing, a
 * missing method file, and a template error that reaches the caller.
 */
using System;
using System.IO;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Host;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class AcqMethodReportTests
    {
        /// <summary>
        /// Sets the report directory on the options it is handed, so a test can set its flags first
        /// and still have reports land under host.Folder/reports. An empty analyses array falls
        /// back to host.Analyses, which holds only Sample1.d.
        /// </summary>
        private static AcquisitionMethodReportGenerator Generator(ExampleHost host, PrintQualReportOptions options, params IDataItem[] analyses)
        {
            options.SpecifiedReportDirectory = Path.Combine(host.Folder, "reports");
            return new AcquisitionMethodReportGenerator(host.AppState, options, new CommonReportSettings(),
                analyses.Length > 0 ? analyses : host.Analyses);
        }

        [Fact]
        public void SavingAsXlsAndPdfHandsOverBothOptionsNamedAfterTheDataFile()
        {
            using (ExampleHost host = new ExampleHost())
            {
                PrintQualReportOptions options = new PrintQualReportOptions { SaveReport = true, SaveReportToPDF = true };
                // The method group runs inside CaptureConsole, so each output request comes back
                // in output as its own line.
                string output = ExampleHost.CaptureConsole(Generator(host, options).GenerateAcquisitionMethodReport);
                string name = Path.Combine(host.Folder, "reports", "Sample1_AcqMethodReport");
                string method = Path.Combine(host.Folder, "Sample1.d", "AcqData", "acqmethod.xml");
                string template = Path.Combine(host.Folder, "ReportTemplates", "AcqMethodReport.rdlc");
                // Both lines name the same method file, settings count and template, and differ
                // only in the extension of the target name, which is built from the data file name
                // plus _AcqMethodReport.
                Assert.Contains("Excel of " + method + " (7 settings) with template " + template + " to " + name + ".xls", output);
                Assert.Contains("Pdf of " + method + " (7 settings) with template " + template + " to " + name + ".pdf", output);
            }
        }

        [Fact]
        public void AnExistingReportOfAnyExtensionNumbersTheNewName()
        {
            using (ExampleHost host = new ExampleHost())
            {
                AcquisitionMethodReportGenerator generator = Generator(host, new PrintQualReportOptions { SaveReport = true });
                // The report folder and a .pdf with the base name are created before the run. The
                // new .xls then gets the suffix _1, which shows that a name counts as taken
                // whatever its extension.
                Directory.CreateDirectory(Path.Combine(host.Folder, "reports"));
                File.WriteAllText(Path.Combine(host.Folder, "reports", "Sample1_AcqMethodReport.pdf"), string.Empty);
                string output = ExampleHost.CaptureConsole(generator.GenerateAcquisitionMethodReport);
                Assert.Contains(" to " + Path.Combine(host.Folder, "reports", "Sample1_AcqMethodReport_1.xls"), output);
            }
        }

        [Fact]
        public void PreviewReplacesPrintingAndPrintAloneGoesToTheDefaultPrinter()
        {
            using (ExampleHost host = new ExampleHost())
            {
                AcquisitionMethodReportGenerator generator = Generator(host, new PrintQualReportOptions { PrintPreview = true, PrintReport = true });
                // With PrintPreview and PrintReport both set, the output has a Window line and no
                // Printer line. GenerateReportForSelectedData reports only the analysis passed to
                // it.
                string both = ExampleHost.CaptureConsole(() => generator.GenerateReportForSelectedData(host.Analyses[0]));
                Assert.Contains("report: Window of ", both);
                Assert.DoesNotContain("Printer", both);
                // PrintReport alone sends the report to the printer, shown as <Default> when the
                // options name no printer.
                string print = ExampleHost.CaptureConsole(Generator(host, new PrintQualReportOptions { PrintReport = true }).GenerateAcquisitionMethodReport);
                Assert.Contains("report: Printer of ", print);
                Assert.Contains(" to printer <Default>", print);
            }
        }

        [Fact]
        public void AMissingMethodFileGivesItsUserMessageAndTheOtherAnalysesStillReport()
        {
            using (ExampleHost host = new ExampleHost())
            {
                string sample2 = Path.Combine(host.Folder, "Sample2.d");
                // Sample2.d is made from Sample1.d's Analysis.xml alone, so it has no
                // acqmethod.xml. It is listed first so the test can show that its failure does not
                // stop Sample1.d from being reported after it.
                AcquisitionMethodReportGenerator generator = Generator(host, new PrintQualReportOptions { PrintPreview = true },
                    host.LoadCopyOfSample1("Sample2"), host.Analyses[0]);
                MSDAApplicationException error = null;
                // The exception carries a single user message, for Sample2.d, while output already
                // holds Sample1.d's preview Window line, so the error is raised only after the
                // remaining analyses have been reported.
                string output = ExampleHost.CaptureConsole(() => error = Assert.Throws<MSDAApplicationException>(generator.GenerateAcquisitionMethodReport));
                Assert.Single(error.UserMessages);
                Assert.StartsWith("The acquisition method file was not found inside " + sample2, error.Message);
                Assert.Contains("Window of " + Path.Combine(host.Folder, "Sample1.d"), output);
            }
        }

        [Fact]
        public void APlugInErrorReachesTheGeneratorsHandlerAndIsThrownUnmapped()
        {
            using (ExampleHost host = new ExampleHost())
            {
                // Deleting the .rdlc template makes the engine fail. Assert.Throws<Exception>
                // demands exactly Exception, so this checks that the error keeps the generator's
                // "Error generating report: " prefix and is not turned into an
                // MSDAApplicationException.
                File.Delete(Path.Combine(host.Folder, "ReportTemplates", "AcqMethodReport.rdlc"));
                AcquisitionMethodReportGenerator generator = Generator(host, new PrintQualReportOptions { SaveReportToPDF = true });
                Exception error = Assert.Throws<Exception>(generator.GenerateAcquisitionMethodReport);
                Assert.Equal("Error generating report: The report template does not exist.", error.Message);
            }
        }
    }
}
