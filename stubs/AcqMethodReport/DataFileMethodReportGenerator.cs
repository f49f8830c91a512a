// Stand-in for the acquisition-method report plug-in's report generator (not this project's code).
using System;
using Agilent.MassSpectrometry.Reporting;

namespace Agilent.MassSpectrometry.LCMSAcquisition.MethodReportPlugin
{
    /// <summary>
    /// Generates the report of the acquisition method stored in a data file.
    /// </summary>
    public class DataFileMethodReportGenerator
    {
        public event EventHandler<MethodReportErrorEventArgs> Error;

        public void GenerateReport(string dataFilePath, IReportOptions[] reportOptions, bool waitForCompletion)
        {
            throw new NotImplementedException();
        }
    }
}
