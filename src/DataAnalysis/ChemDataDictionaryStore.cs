namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Gives the chemical data dictionary the program set up.
    /// </summary>
    public static class ChemDataDictionaryStore
    {
        /// <summary>
        /// The dictionary of modification profiles; the host sets it at start.
        /// </summary>
        public static IChemDataDictionary Dictionary { get; set; }
    }
}
