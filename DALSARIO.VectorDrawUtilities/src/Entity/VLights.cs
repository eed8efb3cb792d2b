using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Wraps a vdLights collection. Null is rejected at construction.
    /// </summary>
    public sealed class VLights : System.Collections.IEnumerable
    {
        vdLights _sc;

        internal VLights(vdLights sectionclips)
        {
            if (sectionclips == null)
                throw new System.ArgumentNullException();
            _sc = sectionclips;
        }

        public static VLights Create(vdLights sectionclips)
        {
            return new VLights(sectionclips);
        }

        /// <summary>
        /// Add a new VLight to the collection
        /// </summary>
        public VLight Add(string name)
        {
            // A null result from the engine's Add returns null instead of a wrapper.
            vdLight layer = _sc.Add(name);
            if (layer == null)
                return null;
            return new VLight(layer);
        }

        /// <summary>
        ///Adds a new VLight object to the cllection.
        /// </summary>
        /// <param name="ts">The new VLight.</param>
        public void AddItem(VLight ts)
        {
            _sc.AddItem(ts.Me);
        }

        /// <summary>
        /// Arranges the order of a drawing in the collection according towards or back only to draw the objects.
        /// </summary>
        /// <param name="ts">The VLight to moved.</param>
        /// <param name="toBack">If TRUE 'ts' parameter will be at the end of the collection. 
        /// If FALSE the VLight  will be in the top of the collection. </param>
        public void ChangeOrder(VLight ts, bool toBack)
        {
            _sc.ChangeOrder(ts.Me, toBack);
        }

        /// <summary>
        /// Finds a VLight by name.
        /// </summary>
        /// <param name="name">The VLight name.</param>
        /// <returns>The VLight wrapping the found light.</returns>
        public VLight FindName(string name)
        {
            // Like FindName in the other wrapper collections, a miss returns null.
            vdLight found = _sc.FindName(name);
            if (found == null) return null;
            return new VLight(found);
        }

        /// <summary>
        /// Determines if VLight already exists in the collection.
        /// </summary>
        /// <param name="item">VLight to look for.</param>
        public bool FindItem(VLight item)
        {
            return _sc.FindItem(item.Me);
        }

        /// <summary>
        /// Inserts an VLight into this list at a specific index.
        /// </summary>
        /// <param name="index">The index to insert the VLight.</param>
        /// <param name="item">The VLight to insert.</param>
        public void InsertAt(int index,VLight item)
        {
            _sc.InsertAt(index, item.Me);
        }

        /// <summary>
        /// Swaps the <see cref="VectorDraw.Professional.vdPrimaries.vdPrimary.Module"/>, 
        /// <see cref="VectorDraw.Professional.vdObjects.vdTableObject.Table"/> and the <see cref="VectorDraw.Professional.vdObjects.vdTableObject.ID"/>  of two 
        /// lights in the collection.
        /// </summary>
        /// <param name="src">A VLight to swap.</param>
        /// <param name="dest">The other VLight to swap.</param>
        public bool Swap(VLight src, VLight dest)
        {
            return _sc.swap(src.Me, dest.Me);
        }

        /// <summary>
        /// Removes all items from this collection.
        /// </summary>
        public void RemoveAll()
        {
            _sc.RemoveAll();
        }

        /// <summary>
        /// Removes an item from this List at a given index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            _sc.RemoveAt(index);
        }

        /// <summary>
        /// Removes a VLight from the collection.
        /// </summary>
        /// <param name="ts">VLight to remove from the collection.</param>
        public bool RemoveItem(VLight ts)
        {
            return _sc.RemoveItem(ts.Me);
        }

        /// <summary>
        /// Gets the number of VLights in this collection. 
        /// </summary>
        public int Count { get { return _sc.Count; } }

        /// <summary>
        /// Gets the VLight by index.
        /// </summary>
        public VLight this[int index]
        {
            get
            {
                VectorDraw.Professional.vdFigures.vdLight m = _sc[index];
                // A null slot returns null rather than a wrapper.
                if (m == null) return null;
                return new VLight(m);
            }
        }

        /// <summary>
        /// Gets the VLight by name.
        /// </summary>
        public VLight this[string name]
        {
            get
            {
                return FindName(name);
            }
        }
        /// <summary>
        /// Yields VLight wrappers, as the other collections do.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (vdLight item in _sc)
            {
                yield return item == null ? null : new VLight(item);
            }
        }
    }
}
