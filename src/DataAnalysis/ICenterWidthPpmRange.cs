namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A range given by its center and a width in ppm of the center.
    /// </summary>
    public interface ICenterWidthPpmRange : IRange
    {
        double Center { get; }
    }
}
