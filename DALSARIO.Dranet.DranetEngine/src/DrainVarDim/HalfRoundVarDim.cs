/*
 * Computes the flow area and wetted perimeter of a rectangle of width W1 above a semicircle of
 * diameter W2. The rectangle's height is MaxH1 minus FreeBoard.
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class HalfRoundVarDim : IDrainVarDim
    {
        /// <summary>
        /// 半圆渠
        /// </summary>
        /// <param name="freeboard">安全超高</param>
        public HalfRoundVarDim(Double freeboard, double h1, double w1, double h2, double w2, double maxH1)
        {
            this.FreeBoard = freeboard;
            this.H1 = h1;
            this.W1 = w1;
            this.H2 = h2;
            this.W2 = w2;
            this.MaxH1 = maxH1;
        }

        public double FreeBoard { get; set; }

        public double H1 { get; set; }

        public double W1 { get; set; }

        public double H2 { get; set; }

        public double W2 { get; set; }
        public double MaxH1 { get; set; }

        public double Area()
        {
            // π/2 × W2²/4 is half of π(W2/2)², which is about 141,372 for W2 = 600.
            return (MaxH1 - this.FreeBoard) * W1 + Math.PI / 2 * W2 * W2 / 4;
        }

        public double AreaM2()
        {
            return this.Area() / 1000000;
        }

        public double Perimeter()
        {
            // W1 − W2 counts the ledges where the upper width overhangs the semicircle, and π × W2
            // / 2 is the length of its arc.
            return 2 * (MaxH1 - this.FreeBoard) + (W1 - W2) + Math.PI * W2 / 2;
        }

        public double PerimeterM()
        {
            return this.Perimeter() / 1000;
        }

        public Double MinH => this.FreeBoard+ this.W2 / 2;
    }
}
