// Stand-in for the plot-control library's pane grid (not this project's code).
using System;

namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// The panes of a plot control, in rows and columns.
    /// </summary>
    public class PaneCollection
    {
        public Pane this[int row, int column]
        {
            get { throw new NotImplementedException(); }
        }

        public int RowCount
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int ColumnCount
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
    }
}
