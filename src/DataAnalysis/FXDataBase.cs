namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Base of x/y data objects, which can be normalized together.
    /// </summary>
    public abstract class FXDataBase
    {
        private INormalizationInfo m_NormalizationInfo = new Normalization(NormalizationModes.ToEach, null);

        /// <summary>
        /// How the data is normalized when plotted; at first each by itself over all its x values.
        /// </summary>
        public INormalizationInfo NormalizationInfo
        {
            get { return m_NormalizationInfo; }
        }

        /// <summary>
        /// Sets how each of the x/y data objects is normalized: in the mode, over the x range
        /// (null for the whole data).
        /// </summary>
        public static void ComputeAndSetNormalizationInfo(NormalizationModes mode, FXDataBase[] fxData, IRange xRange)
        {
            foreach (FXDataBase data in fxData)
            {
                data.m_NormalizationInfo = new Normalization(mode, xRange);
            }
        }

        /// <summary>
        /// A normalization mode with its x range.
        /// </summary>
        private class Normalization : INormalizationInfo
        {
            private NormalizationModes m_Mode;
            private IRange m_XRange;

            public Normalization(NormalizationModes mode, IRange xRange)
            {
                m_Mode = mode;
                m_XRange = xRange;
            }

            public NormalizationModes NormalizationMode
            {
                get { return m_Mode; }
            }

            public IRange XNormalizationRange
            {
                get { return m_XRange; }
            }
        }
    }
}
