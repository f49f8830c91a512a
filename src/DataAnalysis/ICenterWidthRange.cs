namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A range given by its center and a width in the unit of the values.
    /// </summary>
    public interface ICenterWidthRange : IRange
    {
        double Center { get; }
    }
}
