/*
 * Turns each discrete box-culvert size into a BoxCulvertVarDim that uses the table's FreeBoard,
 * then returns the list sorted by ascending flow area, so the first entry is the smallest section.
 * An empty input gives an empty list.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class BoxCulvertDimTable : DrainDimTable
    {

        public List<BoxCulvertDrainDimension> DiscreteDim { get; private set; }

        public BoxCulvertDimTable(List<BoxCulvertDrainDimension> discreteDim, Double freeBoard) 
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
        }

        public override List<IDrainVarDim> GenerateTable()
        {
            var result = this.DiscreteDim.Select(dd => new BoxCulvertVarDim(this.FreeBoard, dd.D, dd.W)).Cast<IDrainVarDim>().ToList();
            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
    }
}
