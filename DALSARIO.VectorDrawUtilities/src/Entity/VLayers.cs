using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Wraps a vdLayers collection. Dispose only drops the reference, and after that every member
    /// throws a NullReferenceException.
    /// </summary>
    public sealed class VLayers : System.Collections.IEnumerable, System.IDisposable
    {
        private vdLayers vdlayers;
        #region Constructor

        public VLayers(vdLayers layer)
        {
            // Null is rejected at construction, so members can use vdlayers directly until
            // Dispose.
            if (layer == null)
                throw new System.ArgumentNullException();
            vdlayers = layer;
        }
        public static VLayers Create(vdLayers layers)
        {
            return new VLayers(layers);
        }
        #endregion

        /// <summary>
        /// Gets the number of layers in this collection. 
        /// </summary>
        public int Count { get { return vdlayers.Count; } }

        /// <summary>
        /// Add layer to the collection
        /// </summary>
        /// <param name="name">A string containing the layer name </param>
        public VLayer Add(string name)
        {
            vdLayer c = this.vdlayers.Add(name);
            // The engine result is wrapped without a null check.
            return new VLayer(c);
        }

        /// <summary>
        /// Finds a layer by name
        /// </summary>
        /// <param name="name">A string containing the layer name </param>
        /// <returns>null if not found, VLayer object otherwise</returns>
        public VLayer FindName(string name)
        {
            vdLayer vs = vdlayers.FindName(name);
            if (vs == null)
                return null;
            return new VLayer(vs);
        }

        /// <summary>
        /// Inserts an VLayer into the collection.
        /// </summary>
        /// <param name="layer">The VLayer to insert.</param>
        public void Add(VLayer layer)
        {
            vdlayers.AddItem(layer.Me);
        }

        /// <summary>
        /// Remove a layer
        /// </summary>
        /// <param name="name">A string containing the layer name </param>
        public bool Remove(string name)
        {
            // An unknown name passes FindName's miss result on to RemoveItem.
            vdLayer vs = vdlayers.FindName(name);
            return vdlayers.RemoveItem(vs);
        }

        /// <summary>
        /// Removes a layer from the collection.
        /// </summary>
        /// <param name="layer">Layer to remove from collection.</param>
        public bool Remove(VLayer layer)
        {
            return vdlayers.RemoveItem(layer.Me);
        }

        /// <summary>
        /// Changes the order of a layer depending on toBack. If true moves the source to the back of the collection 
        /// otherwise moves it in the front of the collection
        /// </summary>
        /// <param name="source">PrimaryLayer to change order in the layers</param>
        public void ChangeOrder(VLayer source, bool toBack)
        {
            vdlayers.ChangeOrder(source.Me, toBack);
        }

        /// <summary>
        /// Ensures that standard LayerOBjects <see cref=" Standard"/> exist in the 
        /// collection. If not found, it will be re-created)
        /// </summary>
        public void EnsureDefaults()
        {
            vdlayers.EnsureDefaults();
        }

        /// <summary>
        /// Determines if a VLayer  exists in the collection. 
        /// </summary>
        /// <param name="item">Layer to look for.</param>
        public bool Contains(VLayer item)
        {
            return vdlayers.FindItem(item.Me);
        }

        /// <summary>
        /// Gets the not deleted items contained in this collection.
        /// </summary>
        public System.Array GetNotDeletedItems()
        {
            return vdlayers.GetNotDeletedItems();
        }

        /// <summary>
        /// Gets the index slot position of the specified VLayer.
        /// </summary>
        /// <param name="item">The VLayer to search for in this collection.</param>
        public int IndexOf(VLayer item)
        {
            // Returns the real slot position, which can differ from the position among non-deleted
            // items as GetNotDeletedItems returns them.
            return vdlayers.GetObjectRealPosition(item.Me);
        }

        /// <summary>
        /// Gets a unique table name. If prefix_0 exist it will generate prefix_1 and so on....
        /// </summary>
        /// <param name="prefix">A prefix is a group of characters added to the beginning of the world. For example  gr_ is the prefix  of gr_test</param>
        public string GetUniqueName(string prefix)
        {
            // Example from the prefix rule: with "gr_0" already present, prefix "gr_" yields
            // "gr_1".
            return vdlayers.getUniqueTableName(prefix);
        }

        /// <summary>
        /// Initializing the new collection
        /// </summary>
        /// <param name="doc">vdDocumment object</param>
        public void Init(vdDocument doc)
        {
            vdlayers.InitDefaults(doc);
        }

        /// <summary>
        /// Inserts an item into this list at a given index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The VLayer to insert.</param>
        public void InsertAt(int index, VLayer item)
        {
            vdlayers.InsertAt(index, item.Me);
        }

        /// <summary>
        /// Determines whether a specified VLayer is a default VLayer.
        /// </summary>
        /// <param name="item">Layer defined by <see cref="VLayer"/> in the collection.</param>
        /// <returns> true if it is a Default VLayer otherwise false</returns>
        public bool IsDefault(VLayer item)
        {
            return vdlayers.IsDefault(item.Me);
        }

        /// <summary>
        /// Remove unused VLayer in the collection, If a layer used by an object
        /// then this layer cannot be removed.
        /// </summary>
        /// <returns>number of layers removed</returns>
        public int Purge()
        {
            return vdlayers.Purge();
        }

        /// <summary>
        /// Removes all items from this collection.
        /// </summary>
        public void RemoveAll()
        {
            vdlayers.RemoveAll();
        }

        /// <summary>
        /// Removes an item from this List at a given index.
        /// Please note that this action will remove completelly the item from the list
        /// not marking it for deletion. If you want to handle "unDelete" state please
        /// use the RemoveItem method.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            vdlayers.RemoveAt(index);
        }

        /// <summary>
        /// Resolve attributes containing hidden values to actual values.
        /// </summary>
        public void ResolveProperties()
        {
            vdlayers.ResolveProperties();
        }

        /// <summary>
        /// Gets the default item "Standard" associated with this collection.
        /// </summary>
        public VLayer STANDARD { get { return new VLayer(vdlayers.Standard); } }

        /// <summary>
        /// Swaps the positions of the module, table etc of two VLayer in the collection.
        /// </summary>
        /// <param name="source">A source VLayer object</param>
        /// <param name="dest">Another VLayer  object</param>
        public bool Swap(VLayer source, VLayer dest)
        {
            return vdlayers.swap(source.Me, dest.Me);
        }

        public VLayer this[int index]
        {
            get
            {
                // Unlike the other wrapper collections, this indexer always wraps without a null
                // check.
                return new VLayer(vdlayers[index]);
            }
        }
        public VLayer this[string name]
        {
            get
            {
                return FindName(name);
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (vdLayer item in vdlayers)
            {
                yield return new VLayer(item);
            }
        }

        #region DisposeMethods

        private bool disposed = false;

        /// <summary>
        /// Only managed state is released, and it is released once. The disposed flag makes
        /// repeated Dispose calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (vdlayers != null)
                    {
                        // The engine collection itself is left alone. Only this wrapper's
                        // reference is cleared.
                        vdlayers = null;
                    }
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The class has no finalizer, so this call only follows the standard dispose pattern.
            System.GC.SuppressFinalize(this);
        }
        #endregion


    }
}
