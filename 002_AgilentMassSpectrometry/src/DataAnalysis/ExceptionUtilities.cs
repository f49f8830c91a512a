using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers for reporting exceptions.
    /// </summary>
    public static class ExceptionUtilities
    {
        /// <summary>
        /// The program module that user messages of the current caller come from.
        /// </summary>
        public static ProgramModule CallerID
        {
            get { throw new NotImplementedException(); }
        }
    }
}
