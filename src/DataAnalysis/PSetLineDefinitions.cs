/*
 * Keeps plot drawing settings as plain properties beside the parameter set: a list of line
 * definitions, special lines for the baseline and the best isotope pattern, grid visibility and
 * font.
 */
using System.Collections.Generic;
using System.Drawing;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How plots are drawn: line definitions, grid and font.
    /// </summary>
    public class PSetLineDefinitions : ParameterSet, IPSetLineDefinitions
    {
        private List<ILineDefinition> m_LineDefinitions = new List<ILineDefinition>();

        public PSetLineDefinitions()
            : base(CommonAppSettingsMethod.ParamKeyLineDefinitions, "Line definitions")
        {
            // The font size starts at 8.25; the other properties keep their type defaults, such as
            // a hidden grid, a regular font style and null special lines.
            PlotFontSize = 8.25f;
        }

        /// <summary>
        /// The lines overlaid plots are drawn with, in turn.
        /// </summary>
        public List<ILineDefinition> LineDefinitions
        {
            // Returns the list itself, so callers add or remove lines directly, and ListCount and
            // GetLineDefinition see those changes.
            get { return m_LineDefinitions; }
        }

        public int ListCount
        {
            get { return m_LineDefinitions.Count; }
        }

        public ILineDefinition GetLineDefinition(int index)
        {
            // An index outside 0 to ListCount - 1 makes the list throw
            // ArgumentOutOfRangeException.
            return m_LineDefinitions[index];
        }

        public ILineDefinition BaselineLineDefinition { get; set; }
        public ILineDefinition BestIsotopePatternLineDefinition { get; set; }
        public LinePreference MsLinePreference { get; set; }
        public bool ShowPlotGrid { get; set; }
        public float PlotFontSize { get; set; }
        public FontStyle PlotFontStyle { get; set; }
    }
}
