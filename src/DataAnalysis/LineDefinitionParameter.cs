namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter holding how a plot line is drawn.
    /// </summary>
    public class LineDefinitionParameter : Parameter
    {
        public LineDefinitionParameter(string usageKey, string displayName, ILineDefinition value)
            : base(usageKey, displayName, value)
        {
        }
    }
}
