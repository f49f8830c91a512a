namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A range of values with the unit and precision it is shown with.
    /// </summary>
    public interface IRange
    {
        double Start { get; }
        double End { get; }
        bool IsEmpty();
        DataUnit DataUnit { get; set; }
        DataValueType DataValueType { get; set; }
        DisplayPrecisionType PrecisionType { get; set; }
        long PrecisionDigits { get; set; }

        /// <summary>
        /// The text of the range, which reads back to an equal range; with the unit appended when
        /// withUnits is set. digits receives the number of precision digits used.
        /// </summary>
        string ValueString(bool withUnits, out int digits);

        /// <summary>
        /// As ValueString, with three more precision digits.
        /// </summary>
        string ExtendedValueString(bool withUnits, out int digits);
    }
}
