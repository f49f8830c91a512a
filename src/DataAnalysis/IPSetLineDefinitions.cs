using System.Drawing;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How plots are drawn: lines, grid and font.
    /// </summary>
    public interface IPSetLineDefinitions
    {
        int ListCount { get; }
        ILineDefinition GetLineDefinition(int index);
        ILineDefinition BaselineLineDefinition { get; }
        GUI.Plot.LinePreference MsLinePreference { get; }
        bool ShowPlotGrid { get; }
        float PlotFontSize { get; }
        FontStyle PlotFontStyle { get; }
    }
}
