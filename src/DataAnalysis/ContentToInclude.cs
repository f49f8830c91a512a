namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Which results of the analyses a report includes.
    /// </summary>
    public enum ContentToInclude
    {
        All_Results,
        Entire_Analysis,
        Visible_Results,
        HighlightedResultsOnly,
        LatestResultsOnly,
        SelectiveView,
        OnlyShownResults,
        OnlyVisiblePlots
    }
}
