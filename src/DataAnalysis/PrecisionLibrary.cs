namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// The display precision of each kind of value: masses in 4 decimal places, common values
    /// in 2; values of no known kind have no entry.
    /// </summary>
    public static class PrecisionLibrary
    {
        public static int GetPrecisionDigits(DataValueType dataValueType, DataUnit dataUnit)
        {
            return (int)GetPrecision(dataValueType, dataUnit).Digits;
        }

        /// <summary>
        /// The precision of the kind of value; null when there is none for it.
        /// </summary>
        public static IPrecisionInfo GetPrecision(DataValueType dataValueType, DataUnit dataUnit)
        {
            switch (dataValueType)
            {
                case DataValueType.Mass:
                    return new PrecisionInfo(4);
                case DataValueType.CommonValues:
                    return new PrecisionInfo(2);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A number of decimal places.
        /// </summary>
        private class PrecisionInfo : IPrecisionInfo
        {
            private long m_Digits;

            public PrecisionInfo(long digits)
            {
                m_Digits = digits;
            }

            public long Digits
            {
                get { return m_Digits; }
            }

            public DisplayPrecisionType PrecisionType
            {
                get { return DisplayPrecisionType.DecimalPlaces; }
            }
        }
    }
}
