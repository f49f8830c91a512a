namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The scripts a method runs, by script id.
    /// </summary>
    public class PSetScriptCollection : ParameterSet
    {
        public PSetScriptCollection()
            : base("ScriptCollection", "Scripts")
        {
        }
    }
}
