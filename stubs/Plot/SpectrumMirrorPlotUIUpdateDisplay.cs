// Stand-in for the plot-control library's mirror spectrum plot control (not this project's code).
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A plot control that shows spectra mirrored about the x axis: every second item is drawn
    /// downwards.
    /// </summary>
    public class SpectrumMirrorPlotUIUpdateDisplay : UIUpdateDisplayPlotControlBase
    {
        /// <summary>
        /// A suffix cut from the end of the titles shown.
        /// </summary>
        public string SuffixToRemoveFromTitle { get; set; }

        /// <summary>
        /// True to draw the x axis line (value zero) across each pane.
        /// </summary>
        public bool ShowXAxisLine { get; set; }

        protected override bool MirrorsItems
        {
            get { return true; }
        }

        protected override string AdjustTitle(string title)
        {
            if (!string.IsNullOrEmpty(SuffixToRemoveFromTitle) && title.EndsWith(SuffixToRemoveFromTitle))
            {
                return title.Substring(0, title.Length - SuffixToRemoveFromTitle.Length);
            }
            return title;
        }
    }
}
