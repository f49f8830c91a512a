namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The settings of deconvolution.
    /// </summary>
    public class PSetDeconvolution : ParameterSet
    {
        public PSetDeconvolution()
            : base("Deconvolution", "Deconvolution")
        {
        }
    }
}
