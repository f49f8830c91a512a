// Stand-in for the spectral-peak package's attribute definitions (not this project's code):
// the attributes a spectral peak carries, with their info.
using System.Collections.Generic;

namespace Agilent.MassSpectrometry.DataAnalysis.MsPeak
{
    public static class MSPeakAttributeDefinitions
    {
        private static Dictionary<ResultAttribute, ResultAttributeInfo> s_Dictionary;

        public static Dictionary<ResultAttribute, ResultAttributeInfo> Dictionary
        {
            get
            {
                if (s_Dictionary == null)
                {
                    Dictionary<ResultAttribute, ResultAttributeInfo> d = new Dictionary<ResultAttribute, ResultAttributeInfo>();
                    d.Add(ResultAttribute.MZ, new ResultAttributeInfo());
                    d.Add(ResultAttribute.Abundance, new ResultAttributeInfo());
                    d.Add(ResultAttribute.Height, new ResultAttributeInfo());
                    d.Add(ResultAttribute.Charge, new ResultAttributeInfo());
                    d.Add(ResultAttribute.Algorithm, new ResultAttributeInfo());
                    s_Dictionary = d;
                }
                return s_Dictionary;
            }
        }
    }
}
