namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// A parameter set as first handed in (original) and the copy being edited (current).
    /// </summary>
    public struct PSetReferences
    {
        private IParameterSet m_OriginalPSet;
        private IParameterSet m_CurrentPSet;

        public IParameterSet OriginalPSet
        {
            get { return m_OriginalPSet; }
            set { m_OriginalPSet = value; }
        }

        public IParameterSet CurrentPSet
        {
            get { return m_CurrentPSet; }
            set { m_CurrentPSet = value; }
        }
    }
}
