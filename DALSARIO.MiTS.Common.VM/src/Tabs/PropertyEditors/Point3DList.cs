/*
 * Wraps a point list. The constructor copies it into an array that Points returns, while equality
 * and hashing use the identity of the original list. Two wrappers of one list stay equal even
 * after the list changes. A default instance has a null list and a hash of 0.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors
{
    public readonly struct Point3DList
    {
        /// <summary>
        /// The array is hidden from the debugger, so only the list appears there.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Point3D[] array;

        private readonly List<Point3D> points;

        public Point3D[] Points => array;

        public Point3DList(List<Point3D> points)
        {
            this.points = points;
            // Taken once here; later edits to the list do not reach Points.
            array = points.ToArray();
        }

        public override bool Equals(object obj)
        {
            return obj is Point3DList list
                   && ReferenceEquals(list.points, points);
        }

        public override int GetHashCode()
        {
            return points?.GetHashCode() ?? 0;
        }
    }
}
