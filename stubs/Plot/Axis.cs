// Stand-in for the plot-control library's pane axis (not this project's code).
namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// An axis of a plot pane.
    /// </summary>
    public class Axis
    {
        public bool DrawZeroLine { get; set; }
    }
}
