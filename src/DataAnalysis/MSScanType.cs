namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The scan type a chromatogram is extracted from. MS is the full scan, chosen by scan
    /// segment rather than by m/z of interest.
    /// </summary>
    public enum MSScanType
    {
        All,
        MS,
        SIM,
        MRM,
        ProductIon,
        PrecursorIon,
        NeutralLoss
    }
}
