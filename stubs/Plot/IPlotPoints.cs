// Stand-in glue (not this project's code): how the plot-control stand-ins read the points of the
// chromatograms and spectra that the host stand-in hands them as IDataItem.DataObj.
namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// The x/y points of a plotted item.
    /// </summary>
    public interface IPlotPoints
    {
        double[] XValues { get; }
        double[] YValues { get; }
    }
}
