/*
 * Serves as the base for the dimension tables. Each subclass turns its discrete sizes into
 * IDrainVarDim objects using the FreeBoard stored here and sorts them with the nested comparer.
 */
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.Dranet.DranetEngine.GenDimensionTable
{
    public abstract class DrainDimTable : IDrainDimTable
    {

        protected class VarDimComparer : IComparer<IDrainVarDim>
        {
            public static VarDimComparer CreateVarDimComparer()
            {
                return new VarDimComparer();
            }

            public int Compare(IDrainVarDim x, IDrainVarDim y)
            {
                // Areas within 1e-8 count as equal, and because List.Sort is unstable, such ties
                // keep no guaranteed order. Area() is recomputed on every call rather than cached.
                if (Math.Abs(x.Area() - y.Area()) < 0.00000001)
                {
                    return 0;
                }

                if (x.Area() > y.Area())
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }

        public abstract List<IDrainVarDim> GenerateTable();

        protected DrainDimTable(double freeBoard)
        {
            this.FreeBoard = freeBoard;
        }

        public double FreeBoard { get; private set; }

        public DrainDesignConstraint Constraint { get; private set; }


    }
}
