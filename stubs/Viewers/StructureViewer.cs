// Stand-in for the chemical structure viewer (not this project's code).
using System;
using System.Drawing;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Draws chemical structures into image files.
    /// </summary>
    public class StructureViewer
    {
        public bool GenerateBMP(string structure, string compoundName, string fileName, Size size, bool showTitle)
        {
            throw new NotImplementedException();
        }

        public bool GenerateBMP(IDataItem dataItem, string fileName, Size size, bool showTitle, out string title)
        {
            throw new NotImplementedException();
        }
    }
}
