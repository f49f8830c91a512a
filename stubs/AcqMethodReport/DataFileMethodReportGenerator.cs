// Stand-in for the acquisition-method report plug-in's report generator (not this project's
// code). These machines cannot render reports: the stand-in reads the data file's acquisition
// method and writes one console line per requested output.
using System;
using System.IO;
using System.Xml;
using Agilent.MassSpectrometry.Reporting;

namespace Agilent.MassSpectrometry.LCMSAcquisition.MethodReportPlugin
{
    /// <summary>
    /// Generates the report of the acquisition method stored in a data file.
    /// </summary>
    public class DataFileMethodReportGenerator
    {
        private const string MethodFolder = "AcqData";
        private const string MethodFile = "acqmethod.xml";

        /// <summary>
        /// Raised for an output that fails; without a handler the failure is thrown.
        /// </summary>
        public event EventHandler<MethodReportErrorEventArgs> Error;

        /// <summary>
        /// Reads AcqData/acqmethod.xml of the data file (a missing one is an ArgumentException for
        /// "options", its message the format "{0}" of the data file) and renders it to each
        /// output; an output whose template is missing raises Error.
        /// </summary>
        public void GenerateReport(string dataFilePath, IReportOptions[] reportOptions, bool waitForCompletion)
        {
            string methodPath = Path.Combine(Path.Combine(dataFilePath, MethodFolder), MethodFile);
            if (!File.Exists(methodPath))
            {
                throw new ArgumentException("{0}", "options");
            }
            XmlDocument method = new XmlDocument();
            method.XmlResolver = null;
            method.Load(methodPath);
            int settings = method.SelectNodes("//*[not(*)]").Count;

            foreach (IReportOptions options in reportOptions)
            {
                ReportOptions known = options as ReportOptions;
                string template = known == null ? null : known.TemplateFile;
                if (!string.IsNullOrEmpty(template) && !File.Exists(template))
                {
                    FileNotFoundException missing = new FileNotFoundException("The report template does not exist.", template);
                    EventHandler<MethodReportErrorEventArgs> handler = Error;
                    if (handler == null)
                    {
                        throw missing;
                    }
                    handler(this, new MethodReportErrorEventArgs(missing.Message, true, options, missing));
                    continue;
                }

                string destination = options.DestinationFilePath;
                if (options.ReportOutputOption == ReportOutput.Printer && known != null && known.PrinterSettings != null)
                {
                    destination = "printer " + (known.PrinterSettings.IsDefaultPrinter ? "<Default>" : known.PrinterSettings.PrinterName);
                }
                Console.WriteLine("Acquisition method report: {0} of {1} ({2} settings) with template {3}{4}", options.ReportOutputOption,
                    methodPath, settings, template, string.IsNullOrEmpty(destination) ? string.Empty : " to " + destination);
            }
        }
    }
}
