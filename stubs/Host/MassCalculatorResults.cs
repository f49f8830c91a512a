// Stand-in for the host application's mass calculator (not this project's code): the masses it
// computes for a formula, as its window hands them to the report.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Agilent.MassSpectrometry.DataAnalysis.Host
{
    /// <summary>
    /// The monoisotopic masses of the settings' base formula: a row of Formula, Charge and Mass
    /// for the neutral molecule, and one of Formula, Charge and MZ (with MzDelta to the
    /// comparison m/z when masses are compared) for each of its [M+H]+, [M+Na]+ and [M-H]- ions.
    /// </summary>
    public class MassCalculatorResults : DataAnalysis.MassCalculatorResults, IMassCalculatorResults
    {
        private const double ElectronMass = 0.00054858;

        private static readonly Dictionary<string, double> ElementMasses = new Dictionary<string, double>
        {
            { "H", 1.00782503 }, { "C", 12.0 }, { "N", 14.00307401 }, { "O", 15.99491462 }, { "F", 18.99840320 },
            { "Na", 22.98976928 }, { "P", 30.97376151 }, { "S", 31.97207069 }, { "Cl", 34.96885271 },
            { "K", 38.96370668 }, { "Br", 78.9183376 }
        };

        private List<ResultAttributeValues> m_Rows = new List<ResultAttributeValues>();

        public MassCalculatorResults(PSetMassCalculator settings)
        {
            double mass = Mass(settings.BaseFormula);
            AddRow(settings, "M", 0, mass);
            AddRow(settings, "M+H", 1, mass + ElementMasses["H"]);
            AddRow(settings, "M+Na", 1, mass + ElementMasses["Na"]);
            AddRow(settings, "M-H", -1, mass - ElementMasses["H"]);
        }

        public int Count
        {
            get { return m_Rows.Count; }
        }

        public object this[int index]
        {
            get { return m_Rows[index]; }
        }

        /// <summary>
        /// The monoisotopic mass of a formula such as C8H10N4O2.
        /// </summary>
        private static double Mass(string formula)
        {
            double mass = 0;
            foreach (Match match in Regex.Matches(formula ?? string.Empty, "([A-Z][a-z]?)([0-9]*)"))
            {
                int count = match.Groups[2].Length > 0 ? int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : 1;
                mass += ElementMasses[match.Groups[1].Value] * count;
            }
            return mass;
        }

        private void AddRow(PSetMassCalculator settings, string species, int charge, double mass)
        {
            ResultAttributeValues row = new ResultAttributeValues();
            row.SetValue(ResultAttribute.Formula, settings.BaseFormula + " " + species);
            row.SetValue(ResultAttribute.Charge, charge);
            if (charge == 0)
            {
                row.SetValue(ResultAttribute.Mass, System.Math.Round(mass, 4));
            }
            else
            {
                double mz = (mass - charge * ElectronMass) / System.Math.Abs(charge);
                row.SetValue(ResultAttribute.MZ, System.Math.Round(mz, 4));
                if (settings.CompareMasses)
                {
                    row.SetValue(ResultAttribute.MzDelta, System.Math.Round(mz - settings.ComparisonMz, 4));
                }
            }
            m_Rows.Add(row);
        }
    }
}
