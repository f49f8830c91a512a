namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Handles the progress events of a running algorithm.
    /// </summary>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
