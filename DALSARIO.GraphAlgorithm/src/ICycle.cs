/*
 * Generic cycle contract; GroupedBranchWithLoop sets NodeList on each cycle found.
 */
using DALSARIO.NodeBranchCompute.Data;
using System.Collections.Generic;

namespace DALSARIO.GraphAlgorithm
{
    public interface ICycle<U, T> where U : INode where T : IBranch<U>
    {
        List<U> NodeList { get; set; }
    }
}
