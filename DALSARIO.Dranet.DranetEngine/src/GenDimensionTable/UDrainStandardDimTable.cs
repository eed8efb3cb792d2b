/*
 * Maps each discrete standard U-drain size to a UDrainStandardVarDim with W, H and Td plus the
 * table's FreeBoard, and sorts by ascending flow area. Because Area subtracts Td², a larger Td
 * makes the same W and H sort earlier.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class UDrainStandardDimTable : DrainDimTable
    {
        public List<UDrainStandardDimension> DiscreteDim { get; private set; }

        public UDrainStandardDimTable(List<UDrainStandardDimension> discreteDim, double freeBoard)
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
        }


        public override List<IDrainVarDim> GenerateTable()
        {
            var result = this.DiscreteDim.Select(dd => new UDrainStandardVarDim(this.FreeBoard, dd.W, dd.H, dd.Td)).Cast<IDrainVarDim>().ToList();
            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
    }
}
