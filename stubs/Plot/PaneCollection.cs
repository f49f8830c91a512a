// Stand-in for the plot-control library's pane grid (not this project's code).
using System;
using System.Collections.Generic;
using Agilent.MassSpectrometry.DataAnalysis;

namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// The panes of a plot control, in rows and columns: one row per shown item, or one row for
    /// all items when they are overlaid.
    /// </summary>
    public class PaneCollection
    {
        private UIUpdateDisplayPlotControlBase m_Owner;
        private Dictionary<long, Pane> m_Panes = new Dictionary<long, Pane>();
        private int m_RowCount;
        private int m_ColumnCount;

        internal PaneCollection(UIUpdateDisplayPlotControlBase owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// The pane of a row and column; row 0 exists even while the control is empty.
        /// </summary>
        public Pane this[int row, int column]
        {
            get
            {
                if (row < 0 || row >= Math.Max(1, RowCount) || column < 0 || column >= Math.Max(1, ColumnCount))
                {
                    throw new ArgumentOutOfRangeException("row", "No pane [" + row + "," + column + "]");
                }

                long key = ((long)row << 32) | (uint)column;
                Pane pane;
                if (!m_Panes.TryGetValue(key, out pane))
                {
                    pane = new Pane(m_Owner, row);
                    m_Panes.Add(key, pane);
                }
                return pane;
            }
        }

        /// <summary>
        /// The number of pane rows: the rows the items need, at least the number set.
        /// </summary>
        public int RowCount
        {
            get { return Math.Max(m_RowCount, m_Owner.ItemRowCount); }
            set { m_RowCount = value; }
        }

        /// <summary>
        /// The number of pane columns set; 0 or 1 give one column.
        /// </summary>
        public int ColumnCount
        {
            get { return m_ColumnCount; }
            set { m_ColumnCount = value; }
        }
    }
}
