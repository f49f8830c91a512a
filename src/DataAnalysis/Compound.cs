namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Base of the host's compound objects.
    /// </summary>
    public abstract class Compound
    {
        public abstract IResultList ResultList { get; }
    }
}
