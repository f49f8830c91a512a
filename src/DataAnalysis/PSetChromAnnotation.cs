/*
 * Registers chromatogram annotation settings as a parameter set under
 * QualAppSettingsMethod.ParamKeyChromatogramAnnotations; its line preference is a plain property,
 * not one of the set's parameters.
 */
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How chromatograms are annotated in plots.
    /// </summary>
    public class PSetChromAnnotation : ParameterSet
    {
        public PSetChromAnnotation()
            : base(QualAppSettingsMethod.ParamKeyChromatogramAnnotations, "Chromatogram annotations")
        {
        }

        public LinePreference LinePreferenceType { get; set; }
    }
}
