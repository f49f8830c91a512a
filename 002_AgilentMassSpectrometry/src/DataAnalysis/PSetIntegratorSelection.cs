namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Which integrator a method uses.
    /// </summary>
    public class PSetIntegratorSelection : ParameterSet
    {
        public PSetIntegratorSelection()
            : base("IntegratorSelection", "Integrator selection")
        {
        }

        public bool UseRTEIntegrator { get; set; }
    }
}
