/*
 * Models a channel section made of a rectangle of width W1 over a lower part described by W2, H2
 * and R, and computes its flow area and wetted perimeter. The rectangle's height is MaxH1 minus
 * FreeBoard. The lower part is shaped through the factor Z. AreaM2 and PerimeterM divide the base
 * results by 1,000,000 and 1,000.
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class BlockDrainVarDim : IDrainVarDim
    {

        public Double R { get; set; }

        public Double FreeBoard { get; set; }

        public Double H1 { get; set; }

        public Double W1 { get; set; }

        public Double H2 { get; set; }

        public Double W2 { get; set; }

        public Double Z
        {
            get
            {
                // Example: W2 = 600, R = 100 and H2 = 300 give (600 − 200) / (2 × 200) = 1. If W2
                // equals 2R, Z is 0, and the later divisions by Z give infinite or NaN doubles
                // rather than throwing.
                return (W2 - 2 * R) / (2 * (H2 - R));
            }
        }
        public Double MaxH1 { get; set; }



        public Double AreaM2()
        {
            return this.Area() / 1000000;
        }

        public Double Area()
        {
            var area1 = (MaxH1 - this.FreeBoard) * W1;
            // With Z = 1, W2 = 600 and R = 100, this is 90000 − 10000 × (1 − π/4) ≈ 87,854.
            var area2 = W2 * W2 / (4 * Z) - R * R / Z * (1 - Z * Math.Atan(1 / Z));
            return area1 + area2;
        }

        public Double PerimeterM()
        {
            return this.Perimeter() / 1000;
        }

        public Double MinH => this.FreeBoard + this.H2;

        public Double Perimeter()
        {
            var perimeterVertical = (MaxH1 - this.FreeBoard) * 2 + (W1 - W2);
            var perimeter2 = W2 * Math.Sqrt(1 + Z * Z) / Z - 2 * R / Z * (1 - Z * Math.Atan(1 / Z));
            return perimeterVertical + perimeter2;
        }

        public BlockDrainVarDim(Double h1, Double w1, Double h2, Double w2, Double freeboard, Double r, Double maxH1)
        {
            this.FreeBoard = freeboard;
            this.H1 = h1;
            this.W1 = w1;
            this.H2 = h2;
            this.W2 = w2;
            this.R = r;
            this.MaxH1 = maxH1;
        }
    }
}
