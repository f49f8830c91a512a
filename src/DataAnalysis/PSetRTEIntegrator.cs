namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The settings of the RTE integrator.
    /// </summary>
    public class PSetRTEIntegrator : ParameterSet
    {
        public PSetRTEIntegrator()
            : base("RTEIntegrator", "RTE integrator")
        {
        }
    }
}
