using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How a data item is plotted; a copy of an item's display preferences that can be changed
    /// for one plot.
    /// </summary>
    public class PlotPreferences : IPlotPreferences
    {
        public static readonly string KeyPlotSymbol_Precursors = "PlotSymbol_Precursors";
        public static readonly string KeyPlotSymbol_IsotopeAbundance = "PlotSymbol_IsotopeAbundance";

        public PlotPreferences(IDisplayPreferences displayPreferences)
        {
            throw new NotImplementedException();
        }

        public string Description { get; private set; }

        public bool Anchored { get; private set; }

        public bool Exhibit { get; set; }

        public IRange XZoomRange { get; set; }

        public IRange YZoomRange { get; set; }

        public ILineDefinition LineDefinition { get; set; }

        public void ChangeNormalization(NormalizationModes mode)
        {
            throw new NotImplementedException();
        }
    }
}
