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

        /// <summary>
        /// Copies the preferences; zoom ranges and anchoring are copied from plot preferences,
        /// line and normalization from another PlotPreferences.
        /// </summary>
        public PlotPreferences(IDisplayPreferences displayPreferences)
        {
            Description = displayPreferences.Description;
            Exhibit = displayPreferences.Exhibit;
            IPlotPreferences plotPreferences = displayPreferences as IPlotPreferences;
            if (plotPreferences != null)
            {
                XZoomRange = plotPreferences.XZoomRange;
                YZoomRange = plotPreferences.YZoomRange;
                Anchored = plotPreferences.Anchored;
            }
            PlotPreferences other = displayPreferences as PlotPreferences;
            if (other != null)
            {
                LineDefinition = other.LineDefinition;
                NormalizationMode = other.NormalizationMode;
            }
        }

        public string Description { get; private set; }

        public bool Anchored { get; private set; }

        public bool Exhibit { get; set; }

        public IRange XZoomRange { get; set; }

        public IRange YZoomRange { get; set; }

        /// <summary>
        /// The line the item is drawn with; null for the item's own.
        /// </summary>
        public ILineDefinition LineDefinition { get; set; }

        /// <summary>
        /// How the item is normalized in an overlay; null for the item's own normalization.
        /// </summary>
        public NormalizationModes? NormalizationMode { get; private set; }

        public void ChangeNormalization(NormalizationModes mode)
        {
            NormalizationMode = mode;
        }
    }
}
