using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Records exceptions for the user.
    /// </summary>
    public static class DisplayUserMessage
    {
        /// <summary>
        /// Writes the exception to a log file and returns the file's path.
        /// </summary>
        public static string WriteExceptionLog(Exception exception, string title)
        {
            throw new NotImplementedException();
        }
    }
}
