namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A range given by its center and separate widths below and above it.
    /// </summary>
    public interface IAsymmetricRange : IRange
    {
        double Center { get; }
    }
}
