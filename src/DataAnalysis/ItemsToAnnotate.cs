namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Which items of a plot are annotated.
    /// </summary>
    public enum ItemsToAnnotate
    {
        TopFive
    }
}
