/*
 * Builds the table of block-drain candidate sizes. Each supplied discrete dimension yields exactly
 * one BlockDrainVarDim, so the result has as many entries as DiscreteDim. GenerateTable then sorts
 * the candidates with VarDimComparer, and their order is the order later searched by index.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class BlockDrainDimTable : DrainDimTable
    {

        public List<BlockDrainDimension> DiscreteDim { get; set; }

        public double Size => 500;
        public double R { get; set; }
        public double H1Ratio { get; private set; }
        public double W1Ratio { get; private set; }

        public BlockDrainDimTable(List<BlockDrainDimension> discreteDim, double r, double fb, double h1Ratio, double w1Ratio) : base(fb)
        {
            H1Ratio = h1Ratio;
            W1Ratio = w1Ratio;
            DiscreteDim = discreteDim;
            R = r;
        }

        private List<BlockDrainVarDim> GenerateTable2(BlockDrainDimension blockDrainDimension)
        {
            var fb = FreeBoard;
            // W1 comes from the entry's W2, and H1 comes from this new W1 rather than from W2. For
            // example, W2 = 600 with W1Ratio 0.5 gives W1 = 300, and H1Ratio 0.2 then gives H1 =
            // 60.
            var newW1 = W1Ratio * blockDrainDimension.W2;
            var newH1 = H1Ratio * newW1;
            var discreteDim = new List<BlockDrainVarDim>();
            // FreeBoard is passed in two argument positions, and R is shared by every generated
            // entry.
            var newDim = new BlockDrainVarDim(fb, newW1, blockDrainDimension.H2, blockDrainDimension.W2, fb, R,
                newH1);
            discreteDim.Add(newDim);
            return discreteDim;
        }
        public override List<IDrainVarDim> GenerateTable()
        {
            var varDim = new List<IDrainVarDim>();
            foreach (var discreteDim in DiscreteDim)
            {
                var generateDim = GenerateTable2(discreteDim).Cast<IDrainVarDim>().ToList();
                varDim.AddRange(generateDim);
            }
            // Sorting happens once, after every entry is collected, so the order of DiscreteDim
            // does not decide the final order.
            varDim.Sort(VarDimComparer.CreateVarDimComparer());
            return varDim;
        }
    }
}
