using System.Xml;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// X/y data (a chromatogram or a spectrum) with its results.
    /// </summary>
    public interface IFXData
    {
        IResultList ResultList { get; }
        IFXDataLimits Limits { get; }
        string Title { get; }
        IPeakList PeakList { get; }
        INoiseResult NoiseResult { get; }
        void WriteXML(XmlTextWriter writer);
        void WriteFile(string path, string delimiter, bool append);
    }
}
