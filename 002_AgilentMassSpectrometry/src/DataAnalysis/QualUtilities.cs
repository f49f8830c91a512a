using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers of the qualitative program.
    /// </summary>
    public static class QualUtilities
    {
        public static string GetQualVersion()
        {
            throw new NotImplementedException();
        }
    }
}
