namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// How the precision digits of a value are applied when it is shown.
    /// </summary>
    public enum DisplayPrecisionType
    {
        /// <summary>A fixed number of decimal places.</summary>
        DecimalPlaces,
        /// <summary>A fixed number of significant digits.</summary>
        SignificantDigits,
        /// <summary>Rounded to the decimal places, trailing zeros dropped.</summary>
        RoundedDisplay
    }
}
