using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Reports errors raised off the user interface thread to the user.
    /// </summary>
    public interface IThreadErrorReporter
    {
        void ReportUserMessage(IUserMessage message);
        void ReportException(Exception exception);
    }
}
