namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Tells a running algorithm that the user asked to cancel it.
    /// </summary>
    public class CancelIndicator
    {
        private volatile bool m_Cancel;

        public bool Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }
    }
}
