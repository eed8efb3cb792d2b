/*
 * Computes the flow area and wetted perimeter of a rectangular channel of width W and height H at
 * a flow depth of H minus FreeBoard. Area, Perimeter and MinH are virtual, so subclasses can
 * reshape the section while AreaM2 and PerimeterM still rescale whatever those members return.
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class BoxVarDim : IDrainVarDim
    {
        public BoxVarDim(Double freeboard, Double w, Double h)
        {
            this.FreeBoard = freeboard;
            this.W = w;
            this.H = h;
        }

        public double FreeBoard { get; private set; }

        public double W { get; private set; }
        public double H { get; private set; }

        public virtual double Area()
        {
            return (H - this.FreeBoard) * W;
        }

        public double AreaM2()
        {
            return this.Area() / 1000000;
        }

        public virtual double Perimeter()
        {
            return 2 * (H - this.FreeBoard) + W;
        }

        public double PerimeterM()
        {
            return this.Perimeter() / 1000;
        }

        public virtual Double MinH => H;
    }
}
