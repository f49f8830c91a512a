namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The stage of a running algorithm.
    /// </summary>
    public enum ProgressStage
    {
        Begin,
        Middle,
        End
    }
}
