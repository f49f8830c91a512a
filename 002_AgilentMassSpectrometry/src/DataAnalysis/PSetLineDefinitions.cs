using System;
using System.Drawing;
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How plots are drawn: line definitions, grid and font.
    /// </summary>
    public class PSetLineDefinitions : ParameterSet, IPSetLineDefinitions
    {
        public PSetLineDefinitions()
            : base(CommonAppSettingsMethod.ParamKeyLineDefinitions, "Line definitions")
        {
        }

        public int ListCount
        {
            get { throw new NotImplementedException(); }
        }

        public ILineDefinition GetLineDefinition(int index)
        {
            throw new NotImplementedException();
        }

        public ILineDefinition BaselineLineDefinition { get; set; }
        public ILineDefinition BestIsotopePatternLineDefinition { get; set; }
        public LinePreference MsLinePreference { get; set; }
        public bool ShowPlotGrid { get; set; }
        public float PlotFontSize { get; set; }
        public FontStyle PlotFontStyle { get; set; }
    }
}
