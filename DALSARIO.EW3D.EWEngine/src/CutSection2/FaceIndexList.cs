/*
 * Wraps a List<int> of face indices so it can be enumerated and used as the value of a sorted
 * dictionary that groups faces by crossing position.
 */
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    internal class FaceIndexList : IEnumerable<int>
    {
        public List<int> FaceIndex { get; set; }
        public FaceIndexList()
        {
            FaceIndex = new List<int>();
        }
        public void Add(int index)
        {
            FaceIndex.Add(index);
        }

        public void AddRange(IEnumerable<int> indexes)
        {
            FaceIndex.AddRange(indexes);
        }
        /// <summary>
        /// Equality and hashing defer to the inner List&lt;int&gt;, which compares by reference.
        /// Two FaceIndexList objects are therefore equal only when they share the same FaceIndex
        /// list object, not merely the same contents.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as FaceIndexList;
            return other != null && FaceIndex.Equals(other.FaceIndex);
        }

        public override int GetHashCode()
        {
            return FaceIndex.GetHashCode();
        }

        public IEnumerator<int> GetEnumerator()
        {
            return FaceIndex.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
