using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The scripts installed for the qualitative program.
    /// </summary>
    public static class QualScriptStore
    {
        public static QualScriptDetails[] GetAvailableScripts()
        {
            throw new NotImplementedException();
        }
    }
}
