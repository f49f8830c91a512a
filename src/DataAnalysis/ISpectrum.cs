namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A spectrum.
    /// </summary>
    public interface ISpectrum
    {
        ISpecDescription Description { get; }
    }
}
