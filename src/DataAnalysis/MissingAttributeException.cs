using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A data object lacks an attribute that a method needs.
    /// </summary>
    public class MissingAttributeException : Exception
    {
        public MissingAttributeException(string methodName, string attributeName)
            : base(methodName + ": missing attribute " + attributeName)
        {
        }
    }
}
