using System.Drawing;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Annotates a plot item.
    /// </summary>
    public interface IPlotItemAnnotation
    {
        void SetPlotAnnotations(IPlotPreferences preferences, string symbolKey, ItemsToAnnotate itemsToAnnotate, Color color);
    }
}
