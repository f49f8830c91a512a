using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Orders identification results by their total score, lowest first; results without a
    /// score come first.
    /// </summary>
    public class IdentificationResultsComparer : IComparer<IIdentificationResults>
    {
        public int Compare(IIdentificationResults x, IIdentificationResults y)
        {
            return Score(x).CompareTo(Score(y));
        }

        private static double Score(IIdentificationResults result)
        {
            if (!result.HasValue(ResultAttribute.TotalScore))
                return double.NegativeInfinity;
            return Convert.ToDouble(result.Value(ResultAttribute.TotalScore), CultureInfo.InvariantCulture);
        }
    }
}
