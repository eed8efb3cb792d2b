/*
 * Computes the flow area and wetted perimeter of a V-shaped channel whose two sides span W1 and W2
 * across the top at height H. At a flow depth of H minus FreeBoard, each span shrinks by the
 * factor (1 − FreeBoard / H).
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class VShapeVarDim : IDrainVarDim
    {
        public VShapeVarDim(Double freeboard, double w1, double w2, Double h)
        {
            this.FreeBoard = freeboard;
            this.W1 = w1;
            this.W2 = w2;
            this.H = h;
        }

        public double FreeBoard { get; private set; }

        public double W1 { get; private set; }

        public double W2 { get; private set; }
        public double H { get; private set; }

        public Double Area()
        {
            // Example: H = 400, FreeBoard = 100 and W1 = W2 = 400 give spans of 300 each and an
            // area of 150 × 600 = 90,000.
            return (H - this.FreeBoard) / 2 * (W1 * (1 - this.FreeBoard / H) + W2 * (1 - this.FreeBoard / H));
        }

        public double AreaM2()
        {
            return this.Area() / 1000000;
        }

        public Double Perimeter()
        {
            return Math.Sqrt(Math.Pow((H - this.FreeBoard), 2) + Math.Pow(W1 - W1 * this.FreeBoard / H, 2)) + Math.Sqrt(Math.Pow((H - this.FreeBoard), 2) + Math.Pow(W2 - W2 * this.FreeBoard / H, 2));
        }

        public double PerimeterM()
        {
            return this.Perimeter() / 1000;
        }

        public Double MinH => H;
    }
}
