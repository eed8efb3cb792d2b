/*
 * Builds one HalfRoundVarDim per discrete half-round size, deriving the upper rectangle from
 * ratios: its width is W1Ratio times W2, and its height is H1Ratio times that width. GenerateTable
 * gathers the single-item lists from GenerateTable2 and sorts them by ascending flow area.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class HalfRoundDimTable : DrainDimTable
    {
        
        public List<HalfRoundDrainDimension> DiscreteDim { get; private set; }
        public double H1Ratio { get; private set; }
        public double W1Ratio { get; private set; }

        public HalfRoundDimTable(Double freeBoard, Double h1Ratio, Double w1Ratio,
            List<HalfRoundDrainDimension> discreteDim)
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
            this.H1Ratio = h1Ratio;
            this.W1Ratio = w1Ratio;
        }

        internal List<HalfRoundVarDim> GenerateTable2(HalfRoundDrainDimension blockDrainDimension)
        {
            
            // Casting to int truncates, so a FreeBoard of 150.7 gives H1 = 150.
            var h1 = (Double)((int)this.FreeBoard);
            var w1 = this.W1Ratio* blockDrainDimension.W2;
            var h2 = this.H1Ratio* w1;
            // The argument order matters: H2 receives W2 / 2 and the local h2 becomes MaxH1.
            // Example: W1Ratio 1.5, H1Ratio 0.5 and W2 600 give W1 900, MaxH1 450 and H2 300.
            var vd = new HalfRoundVarDim(this.FreeBoard, h1, w1, blockDrainDimension.W2 / 2.0, blockDrainDimension.W2, h2);
            return new List<HalfRoundVarDim>{vd};
        }

        public override List<IDrainVarDim> GenerateTable()
        {
            List<IDrainVarDim> result = new List<IDrainVarDim>();
            foreach (var dd in this.DiscreteDim)
            {
                List<IDrainVarDim> varDimList = this.GenerateTable2(dd).Cast<IDrainVarDim>().ToList();
                result.AddRange(varDimList);
            }

            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
        
    }
}
