/*
 * Mass calculator settings held as plain properties rather than parameters, so the inherited
 * lookup, validation and enumeration see none of them.
 */
namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The settings of the mass calculator.
    /// </summary>
    public class PSetMassCalculator : ParameterSet
    {
        public PSetMassCalculator()
            : base("MassCalculator", "Mass calculator")
        {
        }

        public string BaseFormula { get; set; }
        public bool CompareMasses { get; set; }
        public double ComparisonMz { get; set; }
    }
}
