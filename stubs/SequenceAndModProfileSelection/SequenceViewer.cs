// Stand-in for the sequence viewer (not this project's code): it draws the sequence's text into
// bitmap files (the viewer would draw its coverage map into metafiles, which libgdiplus cannot
// record).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using Agilent.MassSpectrometry.DataAnalysis;

namespace Agilent.MassSpectrometry.SequenceAndModProfileSelection
{
    /// <summary>
    /// Shows a sequence with the part the compounds found cover.
    /// </summary>
    public class SequenceViewer : IPrintSequence
    {
        private const int ImageWidth = 800;
        private const int LineLength = 50;

        private string m_Title;
        private ISequenceCoverageResults m_Sequence;

        public SequenceViewer(string title)
        {
            m_Title = title;
        }

        /// <summary>
        /// Takes the sequence coverage result of the item as the sequence to draw.
        /// </summary>
        public void SetDataForSequenceImage(IDataItem sequenceItem)
        {
            m_Sequence = sequenceItem.InnerDataObject as ISequenceCoverageResults;
            if (m_Sequence == null)
            {
                throw new ArgumentException("The item holds no sequence coverage result.", "sequenceItem");
            }
        }

        /// <summary>
        /// Draws the chain (its text, in lines of 50 residues, under the title, the sequence name
        /// and its coverage) into one bitmap per zoom level, the font growing with the level.
        /// Returns the file names, which are new in the folder.
        /// </summary>
        public string[] GenerateEMF(string folder, int chainIndex, int zoomLevels)
        {
            if (m_Sequence == null)
            {
                throw new InvalidOperationException("No sequence was set.");
            }
            PSetSequenceDefinition definition = m_Sequence.psSeqDef;
            string chain = definition.Chains[chainIndex];
            string heading = string.Format(CultureInfo.InvariantCulture, "{0}{1} chain {2}: {3:0.#}% covered",
                string.IsNullOrEmpty(m_Title) ? string.Empty : m_Title + " - ", definition.Name, chainIndex + 1, m_Sequence.percentageCoverage);
            string[] fileNames = new string[zoomLevels];
            for (int zoom = 0; zoom < zoomLevels; zoom++)
            {
                int lineLength = Math.Max(1, LineLength / (zoom + 1));
                string text = string.Empty;
                for (int start = 0; start < chain.Length; start += lineLength)
                {
                    text += chain.Substring(start, Math.Min(lineLength, chain.Length - start)) + "\n";
                }

                string fileName;
                do
                {
                    fileName = "Sequence_" + Path.GetRandomFileName() + ".bmp";
                } while (File.Exists(Path.Combine(folder, fileName)));

                using (Font font = new Font(FontFamily.GenericMonospace, 9f * (zoom + 1)))
                using (Font headingFont = new Font(FontFamily.GenericSansSerif, 9f))
                {
                    int height;
                    using (Bitmap measure = new Bitmap(1, 1))
                    using (Graphics g = Graphics.FromImage(measure))
                    {
                        height = (int)Math.Ceiling(g.MeasureString(heading, headingFont, ImageWidth).Height
                            + g.MeasureString(text, font, ImageWidth).Height) + 8;
                    }
                    using (Bitmap bitmap = new Bitmap(ImageWidth, height, PixelFormat.Format24bppRgb))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            g.Clear(Color.White);
                            float headingHeight = g.MeasureString(heading, headingFont, ImageWidth).Height;
                            g.DrawString(heading, headingFont, Brushes.Black, new RectangleF(4, 2, ImageWidth - 8, headingHeight));
                            g.DrawString(text, font, Brushes.DarkBlue, new RectangleF(4, 4 + headingHeight, ImageWidth - 8, height - headingHeight - 4));
                        }
                        bitmap.Save(Path.Combine(folder, fileName), ImageFormat.Bmp);
                    }
                }
                fileNames[zoom] = fileName;
            }
            return fileNames;
        }
    }
}
