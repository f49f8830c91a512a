using System.Drawing;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How a plot line is drawn.
    /// </summary>
    public interface ILineDefinition
    {
        Color Color { get; }
    }
}
