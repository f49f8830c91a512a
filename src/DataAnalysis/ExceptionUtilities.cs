namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers for reporting exceptions.
    /// </summary>
    public static class ExceptionUtilities
    {
        /// <summary>
        /// The program module that user messages of the current caller come from: the report
        /// generators that ask for it belong to the Reports module.
        /// </summary>
        public static ProgramModule CallerID
        {
            get { return ProgramModule.Reports; }
        }
    }
}
