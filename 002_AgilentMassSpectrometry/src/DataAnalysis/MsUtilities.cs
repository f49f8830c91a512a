using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Helpers about mass spectrometry.
    /// </summary>
    public static class MsUtilities
    {
        public static IonizationMode GetSupportedIonizationMode(IonizationMode mode)
        {
            throw new NotImplementedException();
        }
    }
}
