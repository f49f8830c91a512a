namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter whose value is a collection of ranges.
    /// </summary>
    public interface IRangeCollectionParameter : IParameter
    {
        RangeCollection Value { get; }
    }
}
