namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The mass spectrometer settings of a signal.
    /// </summary>
    public interface IMSDetails
    {
        double FragmentorVoltage { get; }
        double CollisionEnergy { get; }
        IonizationMode IonizationMode { get; }
        int MSStage { get; }
    }
}
