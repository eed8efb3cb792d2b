/*
 * Wraps a VectorDraw block collection so that callers work with VBlock wrappers instead of raw
 * vdBlock objects. Lookups and adds turn each vdBlock result into a fresh VBlock, and methods that
 * take a VBlock unwrap it through its Me property before forwarding. Nearly every member forwards
 * a single call to the held collection, so ordering, naming and default-block rules are those of
 * the library. AddFromFile and Clear hold the only added logic: a DXF fallback load and a
 * selective removal that spares some entries.
 */
using System;
using System.Collections;
using System.IO;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    #region VBlockS


    public sealed class VBlocks : IEnumerable
    {
        /// <summary>
        /// Collection that every member reads or changes; nothing here replaces it after
        /// construction.
        /// </summary>
        private vdBlocks bs;
        public VBlocks(vdBlocks b) { bs = b; }
        public int Count
        {
            get
            {
                return bs.Count;
            }
        }
        public VBlock VDDIM_DEFAULT
        {
            get
            {
                return new VBlock(bs.VDDIM_DEFAULT);
            }
        }
        public VBlock VDDIM_NONE
        {
            get
            {
                return new VBlock(bs.VDDIM_NONE);
            }
        }
        /// <summary>
        /// Returns null when no block has the name, otherwise a new wrapper on each call, so two
        /// reads give different VBlock objects over the same block.
        /// </summary>
        public VBlock this[string Name]
        {
            get
            {
                vdBlock lay = bs.FindName(Name);
                if (lay == null)
                return null;
                return new VBlock(lay);
            }
        }
        public VBlock this[int index]
        {
            get
            {
                vdBlock b = bs[index];
                if (b == null)
                    return null;
                return new VBlock(b);
            }
        }
        public VBlock Add(string Name, PointD pt)
        {
            // The 2D point becomes the block origin with Z set to 0, so (3, 4) gives origin (3, 4,
            // 0).
            return new VBlock(bs.Add(Name)) { Origin = new Point3D(pt.X, pt.Y, 0) };
        }
        public VBlock Add(string Name, Point3D pt)
        {
            vdBlock b = bs.Add(Name);
            
            return new VBlock(b) { Origin = pt };
        }
        public VBlock Add(string Name)
        {
            return new VBlock(bs.Add(Name));
        }
        public void AddItem(VBlock b)
        {
            bs.AddItem(b.Me);
        }
        /// <summary>
        /// Returns null on any failure, since the catch swallows every exception.
        /// </summary>
        public VBlock AddFromFile(string FileName, bool redefine)
        {
            try
            {
                vdBlock b = bs.AddFromFile(FileName, redefine);
                if (b != null)
                {
                    return new VBlock(b);
                }
                else
                {
                    // Fallback used when the library load returns null: the file is read as DXF
                    // into a separate scratch document, and that document's content is then
                    // imported as a block.
                    VectorDraw.Professional.Components.vdDocumentComponent vd = new VectorDraw.Professional.Components.vdDocumentComponent();
                    vdDXF.vdDXFopen dx = new vdDXF.vdDXFopen();
                    vd.Document.FreezeActions = true;
                    dx.LoadDXF(vd.Document, FileName);
                    // The imported block is always named "simple" and always redefined, whatever
                    // the redefine argument says.
                    vdBlock bk = bs.AddFromDocument("simple", vd.Document, true);
                    if (bk != null)
                        return new VBlock(bk);
                    else
                        return null;
                }

            }
            catch
            {
            }
            return null;
        }
        public VBlock AddFromDocument(string blokName,VDocument doc, bool redefine)
        {
            vdBlock b= bs.AddFromDocument(blokName, doc.vddoc, redefine);
            if (b != null)
                return new VBlock(b);
            else
                return null;
        }
        public VBlock AddFromStream(string blokName, MemoryStream stream)
        {
            vdBlock b = bs.AddFromStream(blokName, stream);
            if (b != null)
                return new VBlock(b);
            else
                return null;
        }
        public void ClearAll()
        {
            bs.RemoveAll();
        }
        public void Clear(bool keepUser)
        {
            if (keepUser==false)
            {
                ClearAll();
            }
            else
            {
               
                // With keepUser true, entries at indexes 0 and 1 are never removed, and a later
                // entry survives only when its name starts with "VDDIM" or "_". The loop runs
                // backward so that removing an item does not shift indexes still to be visited;
                // with 5 blocks it checks 4, 3, then 2.
                for (int i = bs.Count - 1; i >= 2; i--)
                {
                    VectorDraw.Professional.vdPrimaries .vdBlock b = bs[i];
                    if (!(b.Name.StartsWith("VDDIM") || b.Name.StartsWith("_")))
                    bs.RemoveItem(bs[i]);
                }
            }
        }
        /// <summary>
        /// Same test as Find; both report whether FindName returns a block.
        /// </summary>
        public bool Contains(string Name)
        {
            return bs.FindName(Name) != null;
        }
        public bool Find(string Name)
        {
            return bs.FindName(Name) != null;
        }
        public bool RemoveItem(VBlock b)
        {
            return bs.RemoveItem(b.Me);
        }
        /// <summary>
        /// Returns false without calling the library when no block has the name.
        /// </summary>
        public bool RemoveItem(string blokname)
        {
            vdBlock fo = bs.FindName(blokname);
            if (fo == null)
                return false;
            return bs.RemoveItem(fo);
        }
        public void RemoveAt(int index)
        {
            bs.RemoveAt(index);
           
        }
        public void ChangeOrder(VBlock ts, bool toBack)
        {
            bs.ChangeOrder(ts.Me, toBack);
        }
        public void EnsureDefaults()
        {
            bs.EnsureDefaults();
        }
        public Array GetNotDeletedItems()
        {
            return bs.GetNotDeletedItems();
        }
        public string GetUniqueTableName(string prefix)
        {
            return bs.getUniqueTableName(prefix);
        }
        public void InitDefaults(vdDocument doc)
        {
            bs.InitDefaults(doc);
        }
        public void InsertAt(int index, VBlock item)
        {
            bs.InsertAt(index, item.Me);
        }
        public bool IsDefault(VBlock item)
        {
            return bs.IsDefault(item.Me);
        }
        public int Purge()
        {
            return bs.Purge();
        }
        public bool Swap(VBlock src, VBlock dest)
        {
            return bs.swap(src.Me, dest.Me);
        }
        /// <summary>
        /// Yields raw vdBlock objects, not VBlock wrappers, so a foreach over this class gives
        /// library types.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (vdBlock f in bs)
            {
                yield return f;
            }
        }
    }
    #endregion
}
