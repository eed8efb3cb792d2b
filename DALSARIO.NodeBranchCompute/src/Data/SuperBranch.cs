/*
 * Treats a list of branches as one branch running from the start of the first to the end of the
 * last. Both ends are read from the list on each access, so with an empty list they throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.NodeBranchCompute.Data
{
    public class SuperBranch<U, T> : IBranch<U>, IBranch where U : INode where T : IBranch<U>
    {
        public int Version => 1;
        public U StartNode => InternalBranches.First().StartNode;
        INode IBranch.EndNode => EndNode;
        public U EndNode => InternalBranches.Last().EndNode;
        public List<T> InternalBranches { get; private set; }

        public SuperBranch() : this(new List<T>())
        {
        }

        public SuperBranch(params T[] branches) : this(branches.ToList())
        {
        }

        public SuperBranch(List<T> branches)
        {
            InternalBranches = branches;
        }

        public IEnumerable<U> AllNodes()
        {
            // Distinct uses the default equality of U, not Mark, so two different instances with
            // the same Mark both appear.
            return InternalBranches.SelectMany(
                br => new List<U>() { br.StartNode, br.EndNode }
            ).Distinct();
        }

        public bool Contains(U node)
        {
            return AllNodes().Contains(node);
        }

        /// <summary>
        /// Matches by Mark against the two outer ends only, so an inner node of the chain throws as
        /// not connected.
        /// </summary>
        public U GetNextNode(U oneNode)
        {
            if (StartNode.Mark == oneNode.Mark)
            {
                return EndNode;
            }

            if (EndNode.Mark == oneNode.Mark)
            {
                return StartNode;
            }


            throw new Exception("Not connected");
        }

        public string Mark => "";

        public LineD SkeletonLine()
        {
            throw new System.NotImplementedException();
        }

        INode IBranch.StartNode => StartNode;
    }
}
