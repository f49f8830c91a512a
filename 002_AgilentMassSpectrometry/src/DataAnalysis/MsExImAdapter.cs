using System;
using System.Xml;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Writes x/y data in the export format into report XML.
    /// </summary>
    public class MsExImAdapter
    {
        private IFXData m_FXData;

        public MsExImAdapter(IFXData fxData)
        {
            m_FXData = fxData;
        }

        public void WriteToXml(XmlTextWriter writer)
        {
            throw new NotImplementedException();
        }
    }
}
