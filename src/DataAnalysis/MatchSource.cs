namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Where the sequences to match come from.
    /// </summary>
    public enum MatchSource
    {
        Method,
        Worklist
    }
}
