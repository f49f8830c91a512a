namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How a plot control lays out its items in panes.
    /// </summary>
    public enum PaneMode
    {
        SinglePane,
        Overlay = SinglePane,
        ContiguousPanes,
        NonContiguousPanes,
        List = NonContiguousPanes
    }
}
