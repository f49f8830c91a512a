using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Gives the chemical data dictionary.
    /// </summary>
    public static class ChemDataDictionaryStore
    {
        public static IChemDataDictionary Dictionary
        {
            get { throw new NotImplementedException(); }
        }
    }
}
