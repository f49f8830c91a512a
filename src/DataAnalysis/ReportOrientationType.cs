namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Page orientation of a report.
    /// </summary>
    public enum ReportOrientationType
    {
        Portrait,
        Landscape
    }
}
