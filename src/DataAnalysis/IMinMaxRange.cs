namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A range given by its lowest and highest value.
    /// </summary>
    public interface IMinMaxRange : IRange
    {
        double Min { get; }
        double Max { get; }
    }
}
