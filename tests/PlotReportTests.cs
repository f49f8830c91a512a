/*
 * Drives PlotReportGenerator on an ExampleHost's data and checks what it hands to the report
 * engine: the console line naming the action, file and template, the Report.xml it points to, and
 * the plot images listed there. Run keeps the intermediate folder, so Report and PlottedColumns
 * can still read those files after the generator returns. Both locate Report.xml by parsing the
 * engine line. Each test changes display preferences or PlotReportSettings, then asserts on plot
 * titles, item IDs, image counts and sizes, the chosen template, and the exceptions for an
 * unlisted content or an empty selection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Host;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;
using Xunit;

namespace Agilent.MassSpectrometry.Tests
{
    public class PlotReportTests
    {
        /// <summary>
        /// Runs the plot report on the example's data with the intermediate folder kept and
        /// returns the engine's console line.
        /// </summary>
        private static string Run(ExampleHost host, PlotReportSettings settings)
        {
            host.KeepIntermediateReports();
            // Produces one report for all data files, written into the host's folder so that the
            // paths in the engine line fall under it.
            PrintQualReportOptions print = new PrintQualReportOptions { SeparateReportPerDataFile = false, SpecifiedReportDirectory = host.Folder };
            PlotReportGenerator generator = new PlotReportGenerator(host.AppState, print, new CommonReportSettings(),
                (IPSetPlotWindowReportOptions)host.AppState.GetParameterSet(QualAppSettingsMethod.ParamKeyPlotReportOptions), settings);
            generator.WaitTillExcelIsDone = true;
            // CaptureConsole runs the generator and returns what it printed; Trim removes
            // surrounding whitespace so the patterns anchored with ^ can match.
            return ExampleHost.CaptureConsole(generator.GeneratePlotReport).Trim();
        }

        /// <summary>
        /// The Report.xml the engine was handed.
        /// </summary>
        private static XDocument Report(string engine)
        {
            return XDocument.Load(ReportPath(engine));
        }

        private static string ReportPath(string engine)
        {
            // Takes the first token without spaces that ends in Report.xml and has a space on each
            // side, so the path cannot be the last word on the line. When nothing matches, the
            // group value is an empty string.
            return Regex.Match(engine, @" (\S+Report\.xml) ").Groups[1].Value;
        }

        /// <summary>
        /// The images of the report, each as the number of pixel columns holding a plotted line
        /// (bluish: neither the white background nor the black axes and text).
        /// </summary>
        private static int[] PlottedColumns(string engine, out Size size)
        {
            // Image file names in Report.xml are relative to the folder that holds it.
            string folder = Path.GetDirectoryName(ReportPath(engine));
            // After the loop, size holds the last image's size, or Empty when the report lists no
            // images.
            size = Size.Empty;
            var columns = new System.Collections.Generic.List<int>();
            foreach (XElement file in Report(engine).Descendants("PlotImage").Elements("File"))
            {
                using (Bitmap bitmap = new Bitmap(Path.Combine(folder, file.Value)))
                {
                    size = bitmap.Size;
                    // A column counts when any of its pixels has blue above 100 and red below 100.
                    // White, black and grey all fail one of these two tests, because their red and
                    // blue are equal. Every pixel is read with GetPixel, so the cost grows with
                    // image area.
                    columns.Add(Enumerable.Range(0, bitmap.Width).Count(x => Enumerable.Range(0, bitmap.Height)
                        .Any(y => { Color c = bitmap.GetPixel(x, y); return c.B > 100 && c.R < 100; })));
                }
            }
            return columns.ToArray();
        }

        [Fact]
        public void TwoShownChromatogramsGiveTwoPlotImagesOrOneOverlaid()
        {
            // Each pass builds a fresh host, so the first pass's reports and preferences do not
            // carry over.
            foreach (bool overlaid in new[] { false, true })
            {
                using (ExampleHost host = new ExampleHost())
                {
                    string[] shown = { "+ TIC Scan", "DAD1 - A:Sig=254,4" };
                    // Marks only the TIC and DAD1 items as shown and hides every other item, so
                    // OnlyShownResults selects exactly these two.
                    foreach (IDataItem item in host.AppState.QueryForDataItems(new DataItemQueryBuilder()))
                        ((DisplayPreferences)item.DisplayPreferences).Exhibit = shown.Contains(item.DisplayPreferences.Description);
                    string engine = Run(host, new PlotReportSettings { ResultsToInclude = ContentToInclude.OnlyShownResults, ShowOverlayedSignals = overlaid });

                    Assert.Matches(@"^XSLReportEngine: preview \S+Sample1_Graphic\S+ with template \S+Graphic\.xslt", engine);
                    XDocument report = Report(engine);
                    // Separate plots carry each signal's title in order, while the overlaid image
                    // has no Title element.
                    Assert.Equal(overlaid ? new string[0] : shown, report.Descendants("PlotImage").Elements("Title").Select(title => title.Value));
                    // Separate plots each get a sample information table for Sample1.d; the
                    // overlaid plot gets none.
                    Assert.Equal(overlaid ? 0 : 2, report.Descendants("SampleInformationTable").Count(table => (string)table.Element("AnalysisFileName") == "Sample1.d"));
                    Size size;
                    int[] columns = PlottedColumns(engine, out size);
                    Assert.Equal(overlaid ? 1 : 2, columns.Length);
                    // Every image needs more than 100 line columns, so a blank or nearly blank
                    // plot fails.
                    Assert.All(columns, count => Assert.True(count > 100));
                }
            }
        }

        [Fact]
        public void OnlyVisiblePlotsReportsOnlyTheVisibleItems()
        {
            using (ExampleHost host = new ExampleHost())
            {
                int[] visible = { host.Item("+ Scan (0.00-5.00 min)").ItemID, host.Item("+ EIC(195.0877) Scan").ItemID };
                // Item IDs are looked up by description, and the report must list them in the same
                // order.
                XDocument report = Report(Run(host, new PlotReportSettings { ResultsToInclude = ContentToInclude.OnlyVisiblePlots, VisibleDataItems = visible }));

                Assert.Equal(visible.Select(id => id.ToString()), report.Descendants("PlotImage").Elements("ItemID").Select(id => id.Value));
            }
        }

        [Fact]
        public void ContentsChooseTheSpectraEachInItsOwnZoomAndAnUnlistedContentThrows()
        {
            using (ExampleHost host = new ExampleHost())
            {
                string marker = "+ Scan (1.40-1.65 min)", whole = "+ Scan (0.00-5.00 min)", deconv = "Deconvoluted (1.40-4.35 min)";
                // The marker spectrum is zoomed to 130-230 (all 8 sticks), the whole-range one
                // here to 150-200 (5 of its 9 sticks), the deconvoluted one not (3 sticks).
                ((DisplayPreferences)host.Item(whole).DisplayPreferences).XZoomRange = new MinMaxRange(150, 200);
                // Pairs each content option with the spectrum titles it must yield, in order;
                // AllSpectra yields all three together.
                var expected = new[]
                {
                    Tuple.Create(ReportContents.Spectrum_BetweenMarkers, new[] { marker }),
                    Tuple.Create(ReportContents.Spectrum_WholeXrange, new[] { whole }),
                    Tuple.Create(ReportContents.Deconvolution_Plot, new[] { deconv }),
                    Tuple.Create(ReportContents.AllSpectra, new[] { marker, whole, deconv })
                };
                foreach (var contents in expected)
                {
                    string engine = Run(host, new PlotReportSettings { SelectedContents = contents.Item1 });
                    Assert.Equal(contents.Item2, Report(engine).Descendants("Title").Select(title => title.Value));
                    if (contents.Item1 == ReportContents.AllSpectra)
                    {
                        Size size;
                        // The line columns per image equal the stick counts from the zoom comment
                        // above: 8, 5 and 3.
                        Assert.Equal(new[] { 8, 5, 3 }, PlottedColumns(engine, out size));
                    }
                }
                // CompoundTable is not among the listed plot contents and throws
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => Run(host, new PlotReportSettings { SelectedContents = ReportContents.CompoundTable }));
            }
        }

        [Fact]
        public void DestinationAndPageSettingsChooseOutputAndTemplate()
        {
            using (ExampleHost host = new ExampleHost())
            {
                string engine = Run(host, new PlotReportSettings { SelectedDestination = ReportDestination.Printer, DestinationPath = "Lab", ShowOnePlotPerPage = true, SelectedContents = ReportContents.Spectrum_WholeXrange });
                // Printer output uses the print action and names printer Lab, and one plot per
                // page selects the full-page template.
                Assert.Matches(@"^XSLReportEngine: print \S+ with template \S+GraphicFullPage\.xslt on printer Lab ", engine);
                Size size;
                PlottedColumns(engine, out size);
                // Full-page images are 900 by 800 pixels; PlottedColumns is called here only to
                // get the size.
                Assert.Equal(new Size(900, 800), size);

                engine = Run(host, new PlotReportSettings { SelectedContents = ReportContents.CustomPlotArea, ResultsToInclude = ContentToInclude.OnlyVisiblePlots, VisibleDataItems = new[] { host.Item("+ TIC Scan").ItemID } });
                // CustomPlotArea selects the full-page template without a header.
                Assert.Matches(@"^XSLReportEngine: preview \S+ with template \S+GraphicFullPageNoHeader\.xslt", engine);

                // OnlyVisiblePlots with no VisibleDataItems leaves nothing to plot, so the run
                // throws a message containing No data.
                MSDAApplicationException empty = Assert.Throws<MSDAApplicationException>(() => Run(host, new PlotReportSettings { ResultsToInclude = ContentToInclude.OnlyVisiblePlots }));
                Assert.Contains("No data", empty.Message);
            }
        }
    }
}
