using System;
using System.Configuration;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers about the installed program.
    /// </summary>
    public static class CoreUtilities
    {
        /// <summary>
        /// Finds a type among the loaded assemblies by its assembly-qualified or full name; null
        /// when none of them holds it.
        /// </summary>
        public static Type GetTypeInfo(string assemblyQualifiedName)
        {
            Type type = Type.GetType(assemblyQualifiedName, false);
            if (type != null)
                return type;
            string fullName = assemblyQualifiedName.Split(',')[0].Trim();
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// True when the program's configuration says deconvolution is installed (app setting
        /// DeconvolutionInstalled).
        /// </summary>
        public static bool IsDeconvolutionInstalled()
        {
            bool installed;
            return bool.TryParse(ConfigurationManager.AppSettings["DeconvolutionInstalled"], out installed) && installed;
        }
    }
}
