namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A list of sequence definitions.
    /// </summary>
    public interface IPSetSequenceList
    {
        ICoreList<T> GetSequenceDefinitions<T>();
    }
}
