/*
 * Maps each discrete UDrainDWF size to a UDrainDWFVarDim with W, H, td, c and e plus the table's
 * FreeBoard, and sorts the results by ascending flow area. Because that class adds a
 * circular-segment term to its area, sizes that share W, H and td but differ in c or e get
 * different areas.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class UDrainDWFDimTable : DrainDimTable
    {
        public List<UDrainDWFDimension> DiscreteDim { get; private set; }

        public UDrainDWFDimTable(List<UDrainDWFDimension> discreteDim, double freeBoard)
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
        }

        public override List<IDrainVarDim> GenerateTable()
        {
            var result = this.DiscreteDim.Select(dd => new UDrainDWFVarDim(this.FreeBoard, dd.W, dd.H, dd.td, dd.c, dd.e)).Cast<IDrainVarDim>().ToList();
            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
    }
}
