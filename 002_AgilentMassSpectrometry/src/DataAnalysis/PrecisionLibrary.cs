using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The display precision of each kind of value.
    /// </summary>
    public static class PrecisionLibrary
    {
        public static int GetPrecisionDigits(DataValueType dataValueType, DataUnit dataUnit)
        {
            throw new NotImplementedException();
        }

        public static IPrecisionInfo GetPrecision(DataValueType dataValueType, DataUnit dataUnit)
        {
            throw new NotImplementedException();
        }
    }
}
