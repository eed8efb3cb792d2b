/*
 * Maps each discrete V-shape size to a VShapeVarDim, passing W1, W2 and then H after the table's
 * FreeBoard. It returns the list sorted from smallest to largest flow area using the base
 * comparer.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class VDimTable : DrainDimTable
    {
        public List<VShapeDrainDimension> DiscreteDim { get; private set; }
        public VDimTable(List<VShapeDrainDimension> discreteDim, double freeBoard)
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
        }

        public override List<IDrainVarDim> GenerateTable()
        {
            var result = this.DiscreteDim.Select(dd => new VShapeVarDim(this.FreeBoard, dd.W1, dd.W2, dd.H)).Cast<IDrainVarDim>().ToList();
            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
    }
}
