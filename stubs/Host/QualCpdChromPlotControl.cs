// Stand-in for the host application's compound chromatogram plug-in control (not this project's
// code), which the compound report finds by its type name among the loaded assemblies.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.MassSpectrometry.DataAnalysis.Qualitative
{
    /// <summary>
    /// Gives the ion chromatograms of a compound (its child chromatograms extracted over all
    /// masses) for the co-elution plot.
    /// </summary>
    public class QualCpdChromPlotControl : IUIPluginControl
    {
        public QualCpdChromPlotControl(HelpProvider helpProvider)
        {
        }

        public IAppState ApplicationManager { get; set; }

        public List<IDataItem> CreatePlotImage(IDataItem dataItem)
        {
            return ApplicationManager.GetChildDataItems(dataItem.ItemID)
                .Where(child => child.ItemType == ItemType.Chromatogram
                    && (child.DataObj as IChromatogram).Description.ChromSubType == ChromSubType.ExtractedAllMasses)
                .ToList();
        }
    }
}
