/*
 * Splits the command-line words into analysis paths and Name=Value settings, builds an AppState
 * from the folder of the first analysis, and loads each analysis as a data item in argument order.
 * Each setting is then written by reflection onto every report option object and parameter set
 * that has a property of that name, and the one generator the command names runs with them. A name
 * that no object takes stops the run with exit code 2 before any report is made, though earlier
 * settings may already be written. A text TableObject is turned into a data item by number, and
 * formula or mass contents replace it with a results bundle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Host;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;

namespace Agilent.MassSpectrometry.Example
{
    /// <summary>
    /// The report commands: load the analyses named on the command line into the host
    /// stand-in, set the settings given as Name=Value words, and run one report generator.
    /// The data analysis method is Default.m and the templates ReportTemplates beside the first
    /// analysis. Items=ID,ID runs the report command on those data items instead of the analyses.
    /// </summary>
    internal static class ReportCommands
    {
        public static int Run(string command, string[] args)
        {
            // Any word without '=' counts as a path, so "Items=3,7" never reaches the path list.
            string[] paths = args.Where(arg => !arg.Contains("=")).ToArray();
            // The key is the text before the first '=' and the value all after it, so "A=b=c"
            // gives A -> "b=c"; ToDictionary throws on a repeated key written in the same case.
            Dictionary<string, string> settings = args.Where(arg => arg.Contains("="))
                .ToDictionary(arg => arg.Substring(0, arg.IndexOf('=')), arg => arg.Substring(arg.IndexOf('=') + 1));
            if (paths.Length == 0)
            {
                Console.Error.WriteLine("No analysis given.");
                return 2;
            }

            // TrimEnd makes "C:\data\A.d\" and "C:\data\A.d" both give "C:\data", the folder that
            // must hold Default.m and ReportTemplates.
            string dataFolder = Path.GetDirectoryName(Path.GetFullPath(paths[0]).TrimEnd(Path.DirectorySeparatorChar));
            AppState appState = new AppState(Path.Combine(dataFolder, "Default.m"), Path.Combine(dataFolder, "ReportTemplates"),
                Path.Combine(Path.GetTempPath(), "QualReportData"));
            IDataItem[] analysisItems = paths.Select(appState.LoadAnalysis).ToArray();

            ReportCommand reportCommand = new ReportCommand();
            PrintQualReportOptions printOptions = new PrintQualReportOptions();
            // Reports are written under "reports" in the working directory, not beside the data.
            printOptions.SpecifiedReportDirectory = Path.Combine(Directory.GetCurrentDirectory(), "reports");
            // The plot window prints all its plots in one report (one page each, or overlaid).
            printOptions.SeparateReportPerDataFile = command != "plot";
            CommonReportSettings commonSettings = new CommonReportSettings();
            AnalysisReportSettings analysisSettings = new AnalysisReportSettings();
            CompoundReportSettings compoundSettings = new CompoundReportSettings();
            PlotReportSettings plotSettings = new PlotReportSettings();
            string items;
            // Items is removed so Set does not look for a property of that name; items stays null
            // when it was not given, and the lookup is case-sensitive.
            if (settings.TryGetValue("Items", out items))
                settings.Remove("Items");
            // Set writes to every object here that has the property, so a name shared by several
            // of them sets them all.
            object[] targets = new object[] { reportCommand, printOptions, commonSettings, analysisSettings, compoundSettings, plotSettings }
                .Concat(appState.ParameterSets)
                .Concat(new object[] { ((IPSetReportTemplateSelection)appState.GetParameterSet(QualDAMethod.ParamKeyReportStyleselection)).PSetAvailableReportTemplates })
                .ToArray();
            // The first unknown name stops the loop; settings applied before it stay applied.
            foreach (KeyValuePair<string, string> setting in settings)
            {
                if (!Set(targets, setting.Key, setting.Value))
                {
                    Console.Error.WriteLine("No setting " + setting.Key + ".");
                    return 2;
                }
            }
            // TableObject is of type object, so Set stores the text as given; "TableObject=5"
            // becomes appState.GetDataItem(5), and text that is not a number throws.
            string tableObject = reportCommand.TableObject as string;
            if (tableObject != null)
                reportCommand.TableObject = appState.GetDataItem(int.Parse(tableObject, CultureInfo.InvariantCulture));
            // The formula calculator window hands the formula results of the item, the mass
            // calculator window its settings and the masses it computed.
            IDataItem tableItem = reportCommand.TableObject as IDataItem;
            if (reportCommand.SelectedContents == ReportContents.FormulaResults && tableItem != null)
            {
                // The item's DataObj must be an ICompound or an IFXData; anything else fails the
                // cast.
                IResultList results = tableItem.DataObj is ICompound ? ((ICompound)tableItem.DataObj).ResultList : ((IFXData)tableItem.DataObj).ResultList;
                reportCommand.TableObject = new PsetStackAndResults<PSetStandaloneFormulaCalculator, DataAnalysis.FormulaCalculatorResults>(
                    new[] { new PSetStandaloneFormulaCalculator() }, (DataAnalysis.FormulaCalculatorResults)results.ResultOfType(typeof(IFormulaCalculatorResults)));
            }
            // Single throws unless the parameter sets hold exactly one PSetMassCalculator, and
            // this runs on every report command, not only for mass results.
            PSetMassCalculator massCalculator = appState.ParameterSets.OfType<PSetMassCalculator>().Single();
            if (reportCommand.SelectedContents == ReportContents.MassResults)
                reportCommand.TableObject = new PsetStackAndResults<PSetMassCalculator, DataAnalysis.MassCalculatorResults>(
                    new[] { massCalculator }, new DataAnalysis.Host.MassCalculatorResults(massCalculator));

            switch (command)
            {
                case "report":
                    ReportGenerator generator = new ReportGenerator();
                    generator.CancelIndicator = new CancelIndicator();
                    generator.ProgressEvent += (sender, e) => Console.WriteLine("{0} {1}% {2}", e.ProgressStage, e.PercentComplete, e.StageMessage);
                    // "Items=3,7" reports data items 3 and 7; without Items the analyses' data
                    // objects are used, each of which must be an IAnalysis.
                    if (items != null)
                        generator.GenerateReport(appState, reportCommand, items.Split(',').Select(id => appState.GetDataItem(int.Parse(id, CultureInfo.InvariantCulture))).ToArray());
                    else
                        generator.GenerateReport(appState, reportCommand, analysisItems.Select(item => (IAnalysis)item.DataObj).ToArray());
                    break;
                case "analysis":
                    AnalysisReportGenerator analysisReport = new AnalysisReportGenerator(appState, printOptions, analysisSettings, commonSettings, analysisItems);
                    analysisReport.WaitTillExcelIsDone = true;
                    analysisReport.GenerateAnalysisReport();
                    break;
                case "compound":
                    CompoundReportGenerator compoundReport = new CompoundReportGenerator(appState, printOptions, compoundSettings, commonSettings, analysisItems);
                    compoundReport.WaitTillExcelIsDone = true;
                    compoundReport.GenerateCompoundReport();
                    break;
                case "plot":
                    // The plot report takes its options from the plot report options parameter set
                    // rather than from the loaded analyses.
                    PlotReportGenerator plotReport = new PlotReportGenerator(appState, printOptions, commonSettings,
                        (IPSetPlotWindowReportOptions)appState.GetParameterSet(QualAppSettingsMethod.ParamKeyPlotReportOptions), plotSettings);
                    plotReport.WaitTillExcelIsDone = true;
                    plotReport.GeneratePlotReport();
                    break;
                case "acqmethod":
                    new AcquisitionMethodReportGenerator(appState, printOptions, commonSettings, analysisItems).GenerateAcquisitionMethodReport();
                    break;
            }
            // Reached only when the generator returns; a failure of type MSDAApplicationException
            // is caught by the caller.
            Console.WriteLine("Done.");
            return 0;
        }

        /// <summary>
        /// Sets the property of that name on every target that has it: enums by name, numbers,
        /// booleans, text, ranges "min-max" and lists "a,b,c".
        /// </summary>
        private static bool Set(object[] targets, string name, string text)
        {
            // True once any target takes the value; false only when no target has a writable
            // public instance property of that name.
            bool found = false;
            foreach (object target in targets)
            {
                // IgnoreCase lets "separatereportperdatafile=false" reach
                // SeparateReportPerDataFile.
                PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !property.CanWrite)
                    continue;
                Type type = property.PropertyType;
                object value;
                // Enums parse by name ignoring case, int[] and List<double> split on commas in
                // invariant culture, object keeps the raw text, and anything else goes through
                // Convert.ChangeType, e.g. "0.5" to a double or "true" to a bool.
                if (type.IsEnum)
                    value = Enum.Parse(type, text, true);
                else if (type == typeof(IRange))
                    value = AnalysisLoader.ParseRange(text);
                else if (type == typeof(int[]))
                    value = text.Split(',').Select(part => int.Parse(part, CultureInfo.InvariantCulture)).ToArray();
                else if (type == typeof(List<string>))
                    value = text.Split(',').ToList();
                else if (type == typeof(List<double>))
                    value = text.Split(',').Select(part => double.Parse(part, CultureInfo.InvariantCulture)).ToList();
                else if (type == typeof(object))
                    value = text;
                else
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                // A parse failure throws before this write, but targets earlier in the array may
                // already hold the value.
                property.SetValue(target, value, null);
                found = true;
            }
            return found;
        }
    }
}
