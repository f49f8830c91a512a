using System;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Base of x/y data objects, which can be normalized together.
    /// </summary>
    public abstract class FXDataBase
    {
        private INormalizationInfo m_NormalizationInfo;

        public INormalizationInfo NormalizationInfo
        {
            get { return m_NormalizationInfo; }
        }

        /// <summary>
        /// Computes how each of the x/y data objects is normalized over the x range and sets it.
        /// </summary>
        public static void ComputeAndSetNormalizationInfo(NormalizationModes mode, FXDataBase[] fxData, IRange xRange)
        {
            throw new NotImplementedException();
        }
    }
}
