// Stand-in for the sequence viewer (not this project's code).
using System;
using Agilent.MassSpectrometry.DataAnalysis;

namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Shows a sequence with the parts the compounds found cover.
    /// </summary>
    public class SequenceViewer : IPrintSequence
    {
        public SequenceViewer(string title)
        {
            throw new NotImplementedException();
        }

        public void SetDataForSequenceImage(IDataItem sequenceItem)
        {
            throw new NotImplementedException();
        }

        public string[] GenerateEMF(string folder, int chainIndex, int zoomLevels)
        {
            throw new NotImplementedException();
        }
    }
}
