// Stand-in for the plot-control library's enums (not this project's code).
namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// How the points of a plot line are drawn.
    /// </summary>
    public enum LinePreference
    {
        ShowLinesAndDots
    }

    /// <summary>
    /// Whether peak labels may overlap.
    /// </summary>
    public enum PeakLabelMode
    {
        NoCollisionDetection,
        CollisionDetection
    }

    /// <summary>
    /// Which axis a plot autoscales.
    /// </summary>
    public enum PlotAutoscaleMode
    {
        AutoscaleX,
        AutoscaleY
    }
}
