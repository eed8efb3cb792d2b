/*
 * Finds the first intersecting pair between two lists of ParallelIntersectable, taking elements
 * from the lists in turn and testing each new one only against the elements already taken from the
 * other list, so each cross pair is tried once. The first hit sets Center and projects it through
 * ProjectToOriginal into PointOnOne and PointOnTwo. With no hit, all three stay null.
 */
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Engine.Junctions.Generating
{
    public class ArcGeometryFinder
    {
        /// <summary>
        /// Mutable holder shared between the finder and one IntersectableIteratingData. Because the
        /// lists swap roles during the search, a result written through ResultPoint still lands in
        /// the matching PointOnOne or PointOnTwo.
        /// </summary>
        private class PointDWrapper
        {
            public PointD? Point { get; set; }
        }

        public bool HasRan { get; private set; }

        IntersectableIteratingData one;
        IntersectableIteratingData two;

        public PointD? Center { get; private set; }
        private PointDWrapper pointOnOne=new PointDWrapper();
        public PointD? PointOnOne { get { return pointOnOne.Point; } }
        private PointDWrapper pointOnTwo = new PointDWrapper();
        public PointD? PointOnTwo { get { return pointOnTwo.Point; } }

        public ArcGeometryFinder(List<ParallelIntersectable> one, List<ParallelIntersectable> two)
        {
            this.one = new IntersectableIteratingData(one, pointOnOne);
            this.two = new IntersectableIteratingData(two, pointOnTwo);
            HasRan = false;
        }

        public void Compute()
        {
            if (HasRan) return;
            findPoints(one, two);
        }

        private void findPoints(IntersectableIteratingData current, IntersectableIteratingData other)
        {
            // Counter is the number of elements taken so far, so it is also the index of the next
            // untaken element. When it reaches the count, this side has nothing left.
            if (current.Counter < current.All.Count())
            {
                var anotherElt = current.All[current.Counter];
                foreach (var item in other.Current)
                {
                    var found = item.Intersect(anotherElt);
                    if (found.Count > 0)
                    {
                        var first=found[0];
                        Center = first;
                        current.ResultPoint.Point = anotherElt.ProjectToOriginal(first);
                        other.ResultPoint.Point = item.ProjectToOriginal(first);
                        return;
                    }
                }
                current.Current.Add(anotherElt);
            }
            // Roles swap so the lists alternate, and once one is exhausted the other is drained.
            // Recursion stops when neither has elements left, so its depth can reach both lengths
            // combined. E.g. one=[a0,a1], two=[b0]: a0 is taken untested, then b0 is tested
            // against a0, then a1 against b0.
            if (other.Counter < other.All.Count())
            {
                findPoints(other, current);
            }
            else if (current.Counter < current.All.Count())
            {
                findPoints(current, other);
            }
        }

        private class IntersectableIteratingData
        {
            public List<ParallelIntersectable> All { get; private set; }
            public List<ParallelIntersectable> Current { get; private set; }
            public int Counter { get { return Current.Count; } }
            public PointDWrapper ResultPoint { get; set; }

            public IntersectableIteratingData(List<ParallelIntersectable> list,PointDWrapper resultPoint)
            {
                All = list;
                ResultPoint = resultPoint;
                Current = new List<ParallelIntersectable>();
            }
        }
    }
}
