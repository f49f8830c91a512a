using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers about the installed program.
    /// </summary>
    public static class CoreUtilities
    {
        /// <summary>
        /// Finds a type by name among the loaded assemblies.
        /// </summary>
        public static Type GetTypeInfo(string assemblyQualifiedName)
        {
            throw new NotImplementedException();
        }

        public static bool IsDeconvolutionInstalled()
        {
            throw new NotImplementedException();
        }
    }
}
