namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A hit of a compound database search.
    /// </summary>
    public interface ICpdDbSearchHit
    {
        string Structure { get; }
        string CompoundName { get; }
        int ID { get; }
    }
}
