using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Agilent.MassSpectrometry.DataAnalysis;
using Agilent.MassSpectrometry.DataAnalysis.Host;
using Agilent.MassSpectrometry.DataAnalysis.Qualitative;

namespace Agilent.MassSpectrometry.Tests
{
    /// <summary>
    /// The host stand-in on a copy of the example's data (example/data) in a temporary folder,
    /// as the example program builds it: the app state with Default.m, the templates folder
    /// ReportTemplates and the intermediate folder Intermediate, and the analysis Sample1.d.
    /// </summary>
    internal sealed class ExampleHost : IDisposable
    {
        public readonly string Folder;
        public readonly AppState AppState;
        public readonly IDataItem[] Analyses;

        public ExampleHost()
        {
            Folder = Path.Combine(Path.GetTempPath(), "ms-tests-" + Guid.NewGuid().ToString("N"));
            Copy(FindExampleData(), Folder);
            AppState = new AppState(Path.Combine(Folder, "Default.m"), Path.Combine(Folder, "ReportTemplates"),
                Path.Combine(Folder, "Intermediate"));
            Analyses = new IDataItem[] { AppState.LoadAnalysis(Path.Combine(Folder, "Sample1.d")) };
        }

        /// <summary>
        /// Keeps the intermediate report folders (Report.xml, Options.xml, images) for reading.
        /// </summary>
        public void KeepIntermediateReports()
        {
            ((IntermediateReportData)AppState.GetParameterSet(QualAppSettingsMethod.ParamKeyIntermediateReportData)).KeepIntermediateReportDirectories = true;
        }

        /// <summary>
        /// Loads a copy of Sample1.d's Analysis.xml (without its acquisition method) as the
        /// analysis NAME.d.
        /// </summary>
        public IDataItem LoadCopyOfSample1(string name)
        {
            string path = Path.Combine(Folder, name + ".d");
            Directory.CreateDirectory(path);
            File.Copy(Path.Combine(Folder, "Sample1.d", "Analysis.xml"), Path.Combine(path, "Analysis.xml"));
            return AppState.LoadAnalysis(path);
        }

        /// <summary>
        /// The one data item of that title.
        /// </summary>
        public IDataItem Item(string title)
        {
            return AppState.QueryForDataItems(new DataItemQueryBuilder()).Single(item => item.DisplayPreferences.Description == title);
        }

        /// <summary>
        /// Runs the action and returns what it wrote to the console (the engine stand-ins write
        /// one line per requested output).
        /// </summary>
        public static string CaptureConsole(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(old); }
            return writer.ToString();
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); }
            catch (IOException) { }
        }

        private static string FindExampleData()
        {
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            while (!Directory.Exists(Path.Combine(dir, "example", "data")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "example", "data");
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
