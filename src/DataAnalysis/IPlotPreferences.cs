namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How a data item is plotted.
    /// </summary>
    public interface IPlotPreferences : IDisplayPreferences
    {
        IRange XZoomRange { get; set; }
        IRange YZoomRange { get; set; }
        bool Anchored { get; }
    }
}
