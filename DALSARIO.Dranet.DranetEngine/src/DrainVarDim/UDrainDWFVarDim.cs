using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class UDrainDWFVarDim : UDrainStandardVarDim
    {
        public UDrainDWFVarDim(Double freeboard, Double w, Double h, Double td, Double c, Double e)
                : base(freeboard, w, h, td)
        {
            this.C = c;
            this.E = e;
        }

        public double C { get; private set; }
        public double E { get; private set; }

        public double R
        {
            get
            {
                // R is the radius of the circular arc with chord C and rise E. For example C = 400
                // and E = 50 give R = 425. E = 0 divides by zero.
                return (E * E + C * C / 4) / (2 * E);
            }
        }

        public double theta
        {
            get
            {
                // Theta is half the arc angle. C/(2R) must not exceed 1.
                return Math.Asin(C / (2 * R));
            }
        }

        private double circleSegmentArea
        {
            // This computes R²(2θ - sin2θ)/2, where 2θ is the full arc angle.
            get { return R * R * (2 * theta - Math.Sin(2 * theta)) / 2; }
        }

        public override Double Perimeter()
        {
            // The flat chord C of the floor is replaced by 2R·θ for the invert arc.
            return 2 * (H - this.FreeBoard - Td) + (W - 2 * Td - C + 2 * R * theta) + 2 * Math.Sqrt(2) * Td;
        }

        public override double Area()
        {
            return (H - this.FreeBoard) * W - Td * Td + circleSegmentArea;
        }

        /// <summary>
        /// The invert rise E is added to the minimum depth.
        /// </summary>
        public override Double MinH => H + E;
    }
}
