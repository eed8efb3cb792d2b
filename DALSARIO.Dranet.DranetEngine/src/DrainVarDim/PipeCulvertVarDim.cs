/*
 * Computes the flow area and wetted perimeter of a circular pipe of diameter Phi whose water
 * surface lies FreeBoard below the crown. D, Alpha and Omega chain into the wetted central angle
 * that Area and Perimeter use.
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class PipeCulvertVarDim : IDrainVarDim
    {
        //管径
        public Double Phi { get; set; }

        public double FreeBoard { get; private set; }

        public PipeCulvertVarDim(Double phi, Double freeBoard)
        {
            this.FreeBoard = freeBoard;
            this.Phi = phi;
        }

        public Double D { get { return Phi / 2 - FreeBoard; } }

        public Double Alpha
        {
            get
            {
                // Acos needs D / radius to lie in [−1, 1]. A FreeBoard larger than Phi pushes the
                // ratio below −1 and gives NaN.
                return Math.Acos(D / (Phi / 2));
            }
        }

        public Double Omega
        {
            get { return 2 * Math.PI - 2 * Alpha; }
        }

        public Double Area()
        {
            // Example: Phi = 600 and FreeBoard = 300 give D = 0, Omega = π, area ≈ 141,372 (half
            // full) and perimeter ≈ 942.5.
            return (Omega - Math.Sin(Omega)) * Math.Pow(Phi, 2) / 8;
        }

        public Double Perimeter()
        {
            return Omega * Phi / 2;
        }

        public double AreaM2()
        {
            return this.Area() / 1000000;
        }


        public Double PerimeterM()
        {
            return this.Perimeter() / 1000;
        }


        public Double MinH => 300 + Phi;
    }
}
