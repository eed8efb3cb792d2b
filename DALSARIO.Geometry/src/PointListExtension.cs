using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Geometry
{
    public static class PointListExtension
    {
        /// <summary>
        /// Sorts the list in place by PointD's own order, then returns a reversed copy if the far
        /// end is nearer beginpt.
        /// </summary>
        public static List<PointD> Sort(this List<PointD> ptList, PointD beginpt)
        {
            if (ptList.Count < 2) return ptList;
            ptList.Sort();
            if (ptList[0].Distance(beginpt) < ptList[ptList.Count - 1].Distance(beginpt)) return ptList;

            //如果最近的一点时最后一点，那么倒排这个List

            var lst1 = new List<PointD>(ptList.Count);
            for (int i = ptList.Count - 1; i >= 0; i--)
                lst1.Add(ptList[i]);

            return lst1;
        }

        /// <summary>
        /// We do not want to remove comparring to, that is what sort does
        /// It just sorts so it has the ability to change the elements 
        /// order of the list.
        /// </summary>
        /// <param name="ptList"></param>
        /// <param name="beginpt"></param>
        public static void SortEx(this List<PointD> ptList, PointD beginpt)
        {
            // Sorts in place by distance from beginpt; points within 1e-7 of each other in
            // distance compare equal.
            if (ptList.Count < 2) return;
            SortDistanceHelper ma = SortDistanceHelper.SortDistance(beginpt);
            ptList.Sort(ma);
        }

        /// <summary>
        /// Given a point, find the next point in the list.
        /// If the point is the last one in the list, return
        /// the first one in the list.
        /// </summary>
        /// <param name="ptList"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static PointD GetNextPoint(this List<PointD> ptList, PointD point)
        {
            // Throws when the point is missing, since IndexOf returns -1 and the index is then out
            // of range.
            int index = ptList.IndexOf(point);

            if (index == ptList.Count - 1) return ptList[0];
            return ptList[index + 1];
        }


        public static PointD GetPreviousPoint(this List<PointD> ptList, PointD point)
        {
            int index = ptList.IndexOf(point);
            // The first point wraps to the last; a missing point also throws, at index -2.
            if (index == 0) return ptList[ptList.Count - 1];//the previous one is the last one 
            return ptList[index - 1];
        }


        private class SortDistanceHelper : IComparer<PointD>
        {
            private PointD pt;

            private double epsilon = 1e-07;

            public SortDistanceHelper(PointD refpt)
            {
                pt = refpt;
            }

            internal static SortDistanceHelper SortDistance(PointD refpt)
            {
                return new SortDistanceHelper(refpt);
            }

            public int Compare(PointD obj1, PointD obj2)
            {
                // Values of another runtime type compare equal.
                if (obj1.GetType() == typeof(PointD) && obj2.GetType() == typeof(PointD))
                {
                    double num1 = pt.Distance(obj1);
                    double num2 = pt.Distance(obj2);
                    if (Math.Abs(num1 - num2) < this.epsilon)
                        return 0;
                    if (num1 > num2 + this.epsilon)
                        return 1;
                    if (num1 < num2 - this.epsilon)
                        return -1;
                }

                return 0;
            }
        }
    }
}
