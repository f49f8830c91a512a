// Stand-in for the plot-control library's pane axis (not this project's code).
namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// An axis of a plot pane.
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// True to draw a line at value zero across the pane (for plots with negative values).
        /// </summary>
        public bool DrawZeroLine { get; set; }
    }
}
