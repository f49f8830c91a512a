namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The chromatogram peak of one fragment ion of a compound.
    /// </summary>
    public interface IChromPeakInfoPerFragIon
    {
        int ID { get; }
        double MZ { get; }
        double Height { get; }
        double RetentionTime { get; }
        double RetentionTimeDiff { get; }
        double SignalToNoise { get; }
        double FragmentorVoltage { get; }
        double CollisionEnergy { get; }
        double CoeultionScore { get; }
        string FragIonParentCpdName { get; }
        string FragmentIonsNotes { get; }
        int IonConfirmation { get; }
    }
}
