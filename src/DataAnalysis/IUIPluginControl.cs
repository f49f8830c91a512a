using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control plug-in the host loads, which draws the images of its data items.
    /// </summary>
    public interface IUIPluginControl
    {
        IAppState ApplicationManager { get; set; }
        List<IDataItem> CreatePlotImage(IDataItem dataItem);
    }
}
