using System;
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Orders identification results by their score.
    /// </summary>
    public class IdentificationResultsComparer : IComparer<IIdentificationResults>
    {
        public int Compare(IIdentificationResults x, IIdentificationResults y)
        {
            throw new NotImplementedException();
        }
    }
}
