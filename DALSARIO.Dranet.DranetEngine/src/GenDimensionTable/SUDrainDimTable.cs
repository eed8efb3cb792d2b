/*
 * Maps each discrete SU drain size to an SUDrainVarDim carrying the table's FreeBoard, then sorts
 * the list by ascending flow area with the shared comparer. A null DiscreteDim makes Select throw
 * ArgumentNullException, and an empty one gives an empty list.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class SUDrainDimTable : DrainDimTable
    {
        public List<SUDrainDimension> DiscreteDim { get; }

        public SUDrainDimTable(List<SUDrainDimension> discreteDim, Double freeBoard)
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
        }


        public override List<IDrainVarDim> GenerateTable()
        {
            var result = this.DiscreteDim.Select(dd => new SUDrainVarDim(this.FreeBoard, dd.W, dd.H)).Cast<IDrainVarDim>().ToList();
            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
    }
}
