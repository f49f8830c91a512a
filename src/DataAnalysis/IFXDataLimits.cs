namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The x and y limits of x/y data.
    /// </summary>
    public interface IFXDataLimits
    {
        double MeasuredXMin { get; }
        double MeasuredXMax { get; }
        double XMin { get; }
        double XMax { get; }
        double YMin { get; }
        double YMax { get; }
    }
}
