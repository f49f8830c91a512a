namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The kind of an ion species definition.
    /// </summary>
    public enum SpeciesType
    {
        Adduct,
        Loss
    }
}
