namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The order of one data item relative to another.
    /// </summary>
    public enum ItemOrder
    {
        NoOrder,
        Before,
        After
    }
}
