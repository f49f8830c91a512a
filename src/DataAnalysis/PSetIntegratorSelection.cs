/*
 * Stores a single boolean parameter choosing whether the RTE integrator is used, false by default.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Which integrator a method uses.
    /// </summary>
    public class PSetIntegratorSelection : ParameterSet
    {
        private const string KeyUseRTEIntegrator = "UseRTEIntegrator";

        public PSetIntegratorSelection()
            : base("IntegratorSelection", "Integrator selection")
        {
            Add(new Parameter(KeyUseRTEIntegrator, "Use RTE integrator", false));
        }

        public bool UseRTEIntegrator
        {
            get { return (bool)GetValue(KeyUseRTEIntegrator); }
            // The setter writes through the base set's SetValue under the key the constructor
            // added, so getter and setter share that one stored parameter.
            set { SetValue(KeyUseRTEIntegrator, value); }
        }
    }
}
