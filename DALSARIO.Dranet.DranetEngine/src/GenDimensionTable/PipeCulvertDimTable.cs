/*
 * Builds one PipeCulvertVarDim per discrete pipe diameter, passing the diameter before the
 * freeboard, and returns them sorted by ascending flow area.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Parameters.DraNet.Drain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public class PipeCulvertDimTable : DrainDimTable
    {
        public List<PipeCulvertDrainDimension> DiscreteDim { get; private set; }
        public PipeCulvertDimTable(List<PipeCulvertDrainDimension> discreteDim, Double freeBoard)
            : base(freeBoard)
        {
            this.DiscreteDim = discreteDim;
        }

        public override List<IDrainVarDim> GenerateTable()
        {
            // Keeping only Dia > FreeBoard holds the Acos argument in Alpha above −1. A 300 pipe
            // with FreeBoard 300 is dropped.
            var result = this.DiscreteDim
                .Where(dd=>dd.Dia>this.FreeBoard)
                .Select(dd => new PipeCulvertVarDim(dd.Dia, this.FreeBoard)).Cast <IDrainVarDim>().ToList();
            result.Sort(DrainDimTable.VarDimComparer.CreateVarDimComparer());
            return result;
        }
    }
}
