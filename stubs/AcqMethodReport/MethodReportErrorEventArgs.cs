// Stand-in for the acquisition-method report plug-in's error event data (not this project's code).
using System;
using Agilent.MassSpectrometry.Reporting;

namespace Agilent.MassSpectrometry.LCMSAcquisition.MethodReportPlugin
{
    /// <summary>
    /// An error raised while a method report is generated.
    /// </summary>
    public class MethodReportErrorEventArgs : EventArgs
    {
        private string m_ErrorMessage;
        private bool m_IsReportProcessingError;
        private IReportOptions m_ReportOptions;
        private Exception m_ExceptionObject;

        public MethodReportErrorEventArgs(string errorMessage, bool isReportProcessingError, IReportOptions reportOptions, Exception exceptionObject)
        {
            m_ErrorMessage = errorMessage;
            m_IsReportProcessingError = isReportProcessingError;
            m_ReportOptions = reportOptions;
            m_ExceptionObject = exceptionObject;
        }

        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
        }

        public bool IsReportProcessingError
        {
            get { return m_IsReportProcessingError; }
        }

        public IReportOptions ReportOptions
        {
            get { return m_ReportOptions; }
        }

        public Exception ExceptionObject
        {
            get { return m_ExceptionObject; }
        }
    }
}
