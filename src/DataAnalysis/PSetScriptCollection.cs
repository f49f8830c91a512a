using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The scripts a method runs, by script id.
    /// </summary>
    public class PSetScriptCollection : ParameterSet
    {
        private const string KeyScripts = "Scripts";

        public PSetScriptCollection()
            : base("ScriptCollection", "Scripts")
        {
            Add(new StringCollectionParameter(KeyScripts, "Scripts", new List<string>()));
        }
    }
}
