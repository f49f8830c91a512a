namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The ionization mode of a mass spectrum.
    /// </summary>
    public enum IonizationMode
    {
    }
}
