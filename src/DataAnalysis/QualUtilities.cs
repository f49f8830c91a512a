using System.Reflection;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers of the qualitative program.
    /// </summary>
    public static class QualUtilities
    {
        /// <summary>
        /// The version of the running program, or of this library when no program is known.
        /// </summary>
        public static string GetQualVersion()
        {
            Assembly program = Assembly.GetEntryAssembly() ?? typeof(QualUtilities).Assembly;
            return program.GetName().Version.ToString();
        }
    }
}
