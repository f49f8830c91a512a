namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Order of a sort.
    /// </summary>
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
