namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter whose value is one range.
    /// </summary>
    public interface IRangeParameter : IParameter
    {
        IRange Value { get; }
    }
}
