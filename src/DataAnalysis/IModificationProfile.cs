namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A modification profile of a sequence.
    /// </summary>
    public interface IModificationProfile
    {
        string ModificationProfileName { get; }
    }
}
