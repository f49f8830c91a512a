// Stand-in for the plot-control library's plot pane (not this project's code).
using System;
using System.Drawing;

namespace Agilent.MassSpectrometry.GUI.Plot
{
    /// <summary>
    /// One pane of a plot control, which draws its items.
    /// </summary>
    public class Pane
    {
        public int Width
        {
            get { throw new NotImplementedException(); }
        }

        public int Height
        {
            get { throw new NotImplementedException(); }
        }

        public Axis AxisY
        {
            get { throw new NotImplementedException(); }
        }

        public void DrawTo(Graphics g, int left, int top, int width, int height)
        {
            throw new NotImplementedException();
        }
    }
}
