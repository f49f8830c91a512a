namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How peaks are labelled in plots.
    /// </summary>
    public interface IPSetPeakLabel
    {
        bool VerticalLabels { get; }
        bool LabelTopPlotOnly { get; }
        bool AllowLabelCollisions { get; }
    }
}
