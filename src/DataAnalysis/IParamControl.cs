using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Raised by a parameter control when the user starts an edit that is not yet validated.
    /// </summary>
    public delegate void ParamControlPartialDataEventHandler(object sender, EventArgs e);

    /// <summary>
    /// A control editing parameter sets: the host hands in the original and current sets and
    /// asks the control to validate, compare, default or reset them.
    /// </summary>
    public interface IParamControl
    {
        /// <summary>
        /// The original and current sets; the current sets are edited in place.
        /// </summary>
        PSetReferences[] ParameterSets { get; set; }

        /// <summary>
        /// The message of the last parameter found not valid.
        /// </summary>
        string ErrorMessage { get; }
        bool ShowErrorProviderIcons { get; set; }

        /// <summary>
        /// Validates the text of every field as if the user had left it.
        /// </summary>
        void ForceValidation();
        bool AreParameterSetsEqual();
        bool IsCurrentSetValid();

        /// <summary>
        /// Sets the current sets to their defaults.
        /// </summary>
        void Default();

        /// <summary>
        /// Sets the current sets back to the originals.
        /// </summary>
        void Reset();

        event ParamControlPartialDataEventHandler PartialDataChangeEvent;
    }
}
