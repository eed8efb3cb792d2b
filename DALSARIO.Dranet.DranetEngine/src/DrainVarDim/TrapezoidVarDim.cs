/*
 * Computes the flow area and wetted perimeter of a trapezoidal channel with base W2, widths W1 and
 * W2 and height H. It uses the side slope Z and a flow depth of H minus FreeBoard.
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class TrapezoidVarDim : IDrainVarDim
    {
        

        public TrapezoidVarDim(Double freeboard, Double h, double w1, double w2)
        {
            this.FreeBoard = freeboard;
            this.H = h;
            this.W1 = w1;
            this.W2 = w2;
        }

        public double Z
        {
            get
            {
                // This is the horizontal run per unit of height on each side. W1 = 1000, W2 = 600
                // and H = 500 give 0.4, and with FreeBoard 100 Area is (600 + 160) × 400 =
                // 304,000.
                return (W1 - W2) / (2 * H);
            }
        }
        public double H { get; private set; }

        public double W1 { get; private set; }
        public double W2 { get; private set; }
        public double FreeBoard { get; private set; }

        public double Area()
        {
            return (W2 + Z * (H -this.FreeBoard)) * (H - this.FreeBoard);
        }

        public double AreaM2()
        {
            return this.Area() / 1000000;
        }

        public double Perimeter()
        {
            return W2 + 2 * (H - this.FreeBoard) * Math.Sqrt(1 + Z * Z);
        }

        public double PerimeterM()
        {
            return this.Perimeter() / 1000;
        }

        public Double MinH => H;
    }
}
