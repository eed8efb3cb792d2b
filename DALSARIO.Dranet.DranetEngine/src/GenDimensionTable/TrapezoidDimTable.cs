/*
 * Maps each discrete trapezoid size to a TrapezoidVarDim, passing H, W1 and W2 in that order after
 * the table's FreeBoard. It returns the list sorted from smallest to largest flow area.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class TrapezoidDimTable : DrainDimTable
    {
        public List<TrapezoidDrainDimension> DiscreteDim { get; private set; }
        public TrapezoidDimTable(List<TrapezoidDrainDimension> discreteDim, double freeBoard)
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
        }

        public override List<IDrainVarDim> GenerateTable()
        {
            var result = this.DiscreteDim.Select(dd => new TrapezoidVarDim(this.FreeBoard, dd.H, dd.W1, dd.W2)).Cast<IDrainVarDim>().ToList();
            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
    }
}
