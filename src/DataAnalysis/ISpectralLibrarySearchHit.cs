namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A hit of a spectral library search.
    /// </summary>
    public interface ISpectralLibrarySearchHit
    {
        ISpectrum LibrarySpectrum { get; }
        ISpectrum TargetSpectrum { get; }
        string Structure { get; }
        string CompoundName { get; }
        int ID { get; }
    }
}
