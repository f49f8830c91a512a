namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Details of a compound found by molecular feature extraction.
    /// </summary>
    public class MFECpdDetails
    {
        private IMinMaxRange m_MzZoomRange;

        public MFECpdDetails(IMinMaxRange mzZoomRange)
        {
            m_MzZoomRange = mzZoomRange;
        }

        public IMinMaxRange MzZoomRange
        {
            get { return m_MzZoomRange; }
        }
    }
}
