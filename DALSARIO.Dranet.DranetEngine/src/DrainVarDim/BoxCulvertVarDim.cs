/*
 * Computes the flow area and wetted perimeter of a rectangular culvert of depth D and width W. The
 * flow depth is D minus FreeBoard, and the perimeter counts both walls and the floor but not the
 * top.
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class BoxCulvertVarDim : IDrainVarDim
    {
        public BoxCulvertVarDim(Double freeboard, Double d, Double w)
        {
            this.FreeBoard = freeboard;
            this.D = d;
            this.W = w;
        }

        public double FreeBoard { get; private set; }

        public double D { get; private set; }
        public double W { get; private set; }

        public double Area()
        {
            return (D - this.FreeBoard) * W;
        }

        public double AreaM2()
        {
            return this.Area() / 1000000;
        }

        public double Perimeter()
        {
            return 2 * (D - this.FreeBoard) + W;
        }

        public double PerimeterM()
        {
            return this.Perimeter() / 1000;
        }

        /// <summary>
        /// The 300 is a fixed addend and is not FreeBoard, so D = 1200 gives a MinH of 1500.
        /// </summary>
        public Double MinH => 300 + D;
    }
}
