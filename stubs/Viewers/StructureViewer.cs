// Stand-in for the chemical structure viewer (not this project's code): it draws the structure's
// text (the viewer would draw its diagram) into a bitmap file.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Draws chemical structures into image files.
    /// </summary>
    public class StructureViewer
    {
        /// <summary>
        /// Draws the structure (with the compound name above it when showTitle) into a bitmap
        /// file of the size; false when there is no structure to draw.
        /// </summary>
        public bool GenerateBMP(string structure, string compoundName, string fileName, Size size, bool showTitle)
        {
            if (string.IsNullOrEmpty(structure))
            {
                return false;
            }

            using (Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
                {
                    g.Clear(Color.White);
                    RectangleF area = new RectangleF(2, 2, size.Width - 4, size.Height - 4);
                    if (showTitle && !string.IsNullOrEmpty(compoundName))
                    {
                        float titleHeight = g.MeasureString(compoundName, font, (int)area.Width).Height;
                        g.DrawString(compoundName, font, Brushes.Black, area);
                        area = new RectangleF(area.Left, area.Top + titleHeight, area.Width, Math.Max(1, area.Height - titleHeight));
                    }
                    g.DrawString(structure, font, Brushes.DarkBlue, area);
                    g.DrawRectangle(Pens.Gray, 0, 0, size.Width - 1, size.Height - 1);
                }
                bitmap.Save(fileName, ImageFormat.Bmp);
            }
            return true;
        }

        /// <summary>
        /// Draws the structure of the best identification of the item (a spectrum's library
        /// search, or a compound's library or database search) into a bitmap file; title receives
        /// the compound name. False, with an empty title, when the item has no structure.
        /// </summary>
        public bool GenerateBMP(IDataItem dataItem, string fileName, Size size, bool showTitle, out string title)
        {
            title = string.Empty;
            IResultList results = null;
            IFXData data = dataItem.DataObj as IFXData;
            ICompound compound = dataItem.InnerDataObject as ICompound;
            if (data != null)
            {
                results = data.ResultList;
            }
            else if (compound != null)
            {
                results = compound.ResultList;
            }
            if (results == null)
            {
                return false;
            }

            string structure = null;
            ISpectralLibrarySearchResult library = results.ResultOfType(typeof(ISpectralLibrarySearchResult)) as ISpectralLibrarySearchResult;
            ICpdDbSearchResults database = results.ResultOfType(typeof(ICpdDbSearchResults)) as ICpdDbSearchResults;
            ISpectralLibrarySearchHit libraryHit = library == null ? null : library.GetBest();
            ICpdDbSearchHit databaseHit = database == null || database.Count == 0 ? null : database[0].BestHit;
            if (libraryHit != null)
            {
                structure = libraryHit.Structure;
                title = libraryHit.CompoundName;
            }
            else if (databaseHit != null)
            {
                structure = databaseHit.Structure;
                title = databaseHit.CompoundName;
            }
            if (string.IsNullOrEmpty(structure))
            {
                title = string.Empty;
                return false;
            }
            title = title ?? string.Empty;
            return GenerateBMP(structure, title, fileName, size, showTitle);
        }
    }
}
