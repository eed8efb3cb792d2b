/*
 * Reshapes the box with a Td × Td corner triangle at each bottom corner. Area drops Td² in total,
 * and Perimeter trims Td from each wall and 2Td from the floor, then adds two diagonals of Td√2.
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainVarDim
{
    public class UDrainStandardVarDim : BoxVarDim
    {
        public UDrainStandardVarDim(Double freeboard, Double w, Double h, Double td)
                : base(freeboard, w, h)
        {
            this.Td = td;
        }

        public double Td { get; private set; }

        public override Double Perimeter()
        {
            return 2 * (H - this.FreeBoard - Td) + (W - 2 * Td) + 2 * Math.Sqrt(2) * Td;
        }

        public override double Area()
        {
            return (H - this.FreeBoard) * W - Td * Td;
        }
    }
}
