namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers about mass spectrometry.
    /// </summary>
    public static class MsUtilities
    {
        /// <summary>
        /// The mode as it is reported. IonizationMode declares no modes that others would be
        /// mapped onto, so every mode the data gives is supported as it is.
        /// </summary>
        public static IonizationMode GetSupportedIonizationMode(IonizationMode mode)
        {
            return mode;
        }
    }
}
