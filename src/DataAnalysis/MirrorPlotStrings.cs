namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Texts of mirror plots.
    /// </summary>
    public static class MirrorPlotStrings
    {
        public static readonly string DeconMirrorSuffixToRemove = " (Deconvoluted)";
    }
}
