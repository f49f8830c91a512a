/*
 * Parameter set under the spectrum-annotations usage key; its line preference is a plain property,
 * not one of the set's parameters.
 */
using Agilent.MassSpectrometry.GUI.Plot;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How spectra are annotated in plots.
    /// </summary>
    public class PSetMSAnnotation : ParameterSet
    {
        public PSetMSAnnotation()
            : base(QualAppSettingsMethod.ParamKeySpectrumAnnotations, "Spectrum annotations")
        {
        }

        public LinePreference LinePreferenceType { get; set; }
    }
}
