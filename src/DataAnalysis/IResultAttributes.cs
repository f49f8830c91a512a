namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A result whose values are read by attribute.
    /// </summary>
    public interface IResultAttributes
    {
        bool HasValue(ResultAttribute attribute);
        object Value(ResultAttribute attribute);
        string ValueString(ResultAttribute attribute);
    }
}
