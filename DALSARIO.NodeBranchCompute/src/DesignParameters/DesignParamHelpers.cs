/*
 * Applies update rules to a branch list and decides whether another round of updates is
 * worthwhile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.Data;

namespace DALSARIO.NodeBranchCompute.DesignParameters
{
    public static class DesignParamHelpers<U, T> where U : INode where T : IBranch<U>
    {
        public static void UpdateValues(List<T> branchList,
            Func<T, bool> dontCareCondition,
            Action<T> updateRules)
        {
            // computation and constraint dincrinination by condition
            foreach (T node in branchList)
            {
                // Branches matching the condition are left unchanged; the rest are updated in list
                // order.
                if (dontCareCondition(node))
                {
                    continue;
                }

                // adjust the whole tree structure
                updateRules(node);
            }
        }

        public static bool CanContinueCondition(List<T> branchList, 
            Func<T, bool> fixCondition, 
            Func<T, bool> terminationCondition)
        {
            // invertcond all are fixed, exit 
            if (branchList.All(fixCondition))
            {
                return false;
            }

            // invert level all met the constraint
            if (branchList.Where(sw => !fixCondition(sw)).All(terminationCondition))
            {
                return false;
            }

            // else continue
            return true;
        }
    }
}
