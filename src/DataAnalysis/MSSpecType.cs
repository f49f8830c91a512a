namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of mass spectrum a plot control shows.
    /// </summary>
    public enum MSSpecType
    {
        MassSpectrum,
        TandemMS,
        EsiDeconvolutedMassSpectrum
    }
}
