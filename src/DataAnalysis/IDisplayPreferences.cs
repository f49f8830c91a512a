namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How a data item is displayed.
    /// </summary>
    public interface IDisplayPreferences
    {
        string Description { get; }
        bool Exhibit { get; set; }
    }
}
