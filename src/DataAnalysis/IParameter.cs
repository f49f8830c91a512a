namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// One named value of a parameter set, with its validity against its limits.
    /// </summary>
    public interface IParameter
    {
        string UsageKey { get; }
        string DisplayName { get; }

        /// <summary>
        /// False when the value does not take part in the current setting; it is then valid.
        /// </summary>
        bool Applicable { get; set; }
        bool IsReportable { get; }
        bool IsValid { get; }

        /// <summary>
        /// Why the value is not valid; empty when it is.
        /// </summary>
        string ValidationMessage { get; }

        /// <summary>
        /// The limits of the value as text, e.g. "between 0.00 and 100.00"; extended adds three
        /// digits.
        /// </summary>
        string LimitString(bool extended);
        string ValueString { get; }
    }
}
