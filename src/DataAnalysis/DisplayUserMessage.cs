using System;
using System.Globalization;
using System.IO;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Records exceptions for the user.
    /// </summary>
    public static class DisplayUserMessage
    {
        private static readonly object s_LogLock = new object();

        /// <summary>
        /// Appends the title, the time and the exception with its stack to the exception log in
        /// the temporary folder and returns the log's path.
        /// </summary>
        public static string WriteExceptionLog(Exception exception, string title)
        {
            string path = Path.Combine(Path.GetTempPath(), "ReportExceptions.log");
            lock (s_LogLock)
            {
                File.AppendAllText(path, string.Format(CultureInfo.InvariantCulture, "{0} {1:u}{2}{3}{2}{2}",
                    title, DateTime.Now, Environment.NewLine, exception));
            }
            return path;
        }
    }
}
