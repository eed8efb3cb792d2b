/*
 * Generates a list of drain dimension sets and exposes the design constraint behind it.
 */
using System.Collections.Generic;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public interface IDrainDimTable
    {
        DrainDesignConstraint Constraint { get; }
        List<IDrainVarDim> GenerateTable();
    }
}
