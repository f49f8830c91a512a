using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Tells which items of a list are highlighted.
    /// </summary>
    public interface IItemHighlighting
    {
        List<int> GetHighLightedItems();
    }
}
