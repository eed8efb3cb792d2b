/*
 * Builds one BoxVarDim per discrete box size from its width, height and the table's FreeBoard, and
 * sorts the results from smallest to largest flow area. Sizes whose areas differ by less than the
 * comparer's tolerance may end up in either order.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{

    public class BoxDimTable : DrainDimTable
    {
        public List<BoxDrainDimension> DiscreteDim { get; private set; }
        

        public BoxDimTable(List<BoxDrainDimension> discreteDim, Double freeBoard)
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
 
        }



        public override List<IDrainVarDim> GenerateTable()
        {
            var result = this.DiscreteDim.Select(dd => new BoxVarDim(this.FreeBoard, dd.W, dd.H)).Cast<IDrainVarDim>().ToList();
            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
    }
}
