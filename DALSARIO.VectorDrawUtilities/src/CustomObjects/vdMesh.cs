/*
 * Stores a mesh as one shared point list plus elements, each a list of indices into it, and draws
 * every element as a closed polygon that is filled when IsSolid is set. Transform, bounds and
 * snapping work on the point list, Explode turns each element into a closed polyline, and
 * MatchProperties takes over another mesh's data. Serialize writes the points and the flag
 * directly and packs the index lists into one Base64 binary string, which DeSerialize unpacks
 * field by field.
 */
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    // Implements <see cref="IvdProxyFigure"/> and <see cref="IvdProxySerializer"/> and <see cref="IVDSerialise"/> so that is can be serialized and
    // compatible with the VectorDraw MAPI
    public class vdMesh : vdFigure, IvdProxyFigure, IvdProxySerializer, IVDSerialise
    {
        public vdMesh() { }
        public vdMesh(gPoints points, List<IList<int>> elements) { Init(points, elements); }
        public vdMesh(gPoints points, List<IList<int>> elements, vdDocument doc)
        {
            Init(points, elements);
            SetUnRegisterDocument(doc);
            setDocumentDefaults();
        }

        private void Init(gPoints points, List<IList<int>> elements)
        {
            // Both values are kept by reference, so a caller that later changes the list it passed
            // also changes this mesh.
            _points = points;
            AllElements = elements;
        }

        private gPoints _points;

        public bool IsSolid { get; set; }
        /// <summary>
        /// Holds either the list passed in or, after loading, a List&lt;List&lt;int&gt;&gt;, which
        /// fits through interface covariance.
        /// </summary>
        private IEnumerable<IList<int>> AllElements { get; set; }
        
        private gPoints GetPoints(IList<int> indices)
        {
            // The first index is repeated at the end to close the ring; for example, indices
            // [0,1,2] give points 0,1,2,0. An empty element fails at indices[0].
            var indiceCount = indices.Count;
            var points = new gPoints();
            for (var i = 0; i < indiceCount; i++)
            {
                points.Add(_points[indices[i]]);
            }

            points.Add(_points[indices[0]]);
            return points;
        }

        public override void Transformby(Matrix mat)
        {
            // Null points mean the mesh was never initialised, so the whole transform is skipped,
            // including the base call.
            if (_points == null) return;
            
            _points = _points.GetTransformCopy(mat);
            base.Transformby(mat);
        }
        public override vdRender.DrawStatus Draw(vdRender render)
        {
            if (ListStart(render)) return render.StatusDraw;
            var status = base.Draw(render);
            if (status == vdRender.DrawStatus.Successed)
            {
                // Draws with a copy of the current pen whose colour takes its alpha from PenColor;
                // it is pushed for the loop and popped afterwards so the render's own pen is
                // restored.
                var pen = new vdGdiPenStyle();
                pen.CopyFrom(render.PenStyle);
                pen.color = System.Drawing.Color.FromArgb(PenColor.AlphaBlending, pen.color.R, pen.color.G, pen.color.B);
                pen.AlphaBlending = PenColor.AlphaBlending;
                render.PushPenstyle(pen);

                foreach (var indices in AllElements)
                {
                    // Pending window messages stop drawing early and report Interupted, which
                    // leaves the remaining elements undrawn.
                    if (!render.IsMessageQueEmpty())
                    {
                        status = vdRender.DrawStatus.Interupted;
                        break;
                    }
                    var points = GetPoints(indices);
                    render.DrawPolygon(this, points, new Vector(), IsSolid);
                }

                render.PopPenstyle();
            }
            AfterDraw(render);
            if (ListEnd(render))
            {
                status = render.StatusDraw;
            }
            return status;
        }

        public override Box BoundingBox
        {
            get
            {
                if (mBoundBox == null || mBoundBox.IsEmpty)
                {
                    mBoundBox = new Box();
                    // Every stored point counts, whether or not an element refers to it.
                    foreach (var point in _points)
                    {
                        mBoundBox.AddPoint(point);
                    }                 
                }
                
                return mBoundBox;
            }
        }

        /// <summary>
        /// This is an unordered index pair: (a,b) equals (b,a), and the product hash is the same in
        /// both orders, which keeps hash and equality consistent.
        /// </summary>
        private class Pair
        {
            public int One { get; private set; }
            public int Two { get; private set; }

            public Pair(int one, int two)
            {
                One = one;
                Two = two;
            }

            public override bool Equals(object obj)
            {
                var other = obj as Pair;
                if (other == null) return false;
                    return other.One == One && other.Two == Two || other.One == Two && other.Two == One;
            }

            public override int GetHashCode() => One.GetHashCode() * Two.GetHashCode();
        }

        public override vdEntities Explode()
        {
            var res = new vdEntities();
            res.SetUnRegisterDocument(Document);
            // Undo recording is off while the polylines are created.
            Document?.UndoHistory.PushEnable(false);     
            foreach (var indices in AllElements)
            {
                var line = new vdPolyline(Document);
                foreach (var i in indices)
                {
                    line.VertexList.Add(_points[i]);
                }
                // The close flag joins the polyline back to its first vertex, so unlike GetPoints
                // the first point is not repeated.
                line.Flag = VdConstPlineFlag.PlFlagCLOSE;
                
                line.PenWidth = PenWidth;
                line.PenColor = PenColor; 
                line.Layer = Layer;
                if (IsSolid)
                {
                    // Solid elements become solid-hatched polylines that use PenColor and its
                    // alpha as transparency, with an invisible line type so only the fill shows.
                    line.HatchProperties = new vdHatchProperties( VdConstFill.VdFillModeSolid );
                    line.HatchProperties.FillColor = PenColor;
                    line.HatchProperties.Solid2dTransparency = PenColor.AlphaBlending;
                    line.LineType = Document.LineTypes.Invisible;
                }

                res.AddItem(line);
            }
            Document?.UndoHistory.PopEnable();
            return res;
        }
        

        public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
        {
            if (mode == OsnapMode.NONE) return false;
            var count = osnaps.Count;
            if (mode == OsnapMode.END)
            {
                // END mode offers every mesh point, and the result is true only when at least one
                // snap was added.
                foreach (gPoint p in _points)
                    osnaps.AddItem(new OsnapPoint(p, mode, object2viewcs, ECSMatrix, OsnapPoint.PointCoordSystem.World_Coord, this, osnaps.RenderingObject as IvdRenderViewProperties));
            }
            else
            {
                // Other modes treat all points, in storage order, as one polyline and ignore how
                // the elements group them.
                var polyline = new vdPolyline(null, new Vertexes(_points));
                return polyline.getOsnapPoints(object2viewcs, mode, pickPoi, LastPoi, SegCount, osnaps);
            }

            return osnaps.Count != count;
        }

        public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
        {
            base.MatchProperties(_from, thisdocument);
            var from = _from as vdMesh;
            if (from != null)
            {
                // Shares the source's gPoints object and its inner index lists; only the outer
                // list is new.
                Init(from._points, from.AllElements.ToList());
                IsSolid = from.IsSolid;
            }
        }



        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(_points, "_points");
            serializer.Serialize(IsSolid, "IsSolid");
            // Layout is the element count, then for each element its index count followed by the
            // indices, all as Int32. For example, [[0,1,2],[2,3]] writes 2,3,0,1,2,2,2,3, which is
            // 32 bytes before Base64.
            using (var ms = new MemoryStream()) // Make serialized string shorter
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write(AllElements.Count());
                foreach (var ilist in AllElements)
                {
                    bw.Write(ilist.Count);
                    foreach (var item in ilist) bw.Write(item);
                }
                // GetBuffer returns the stream's whole internal buffer, which can run past the
                // written bytes; the reader stops after the counted values, so those extra bytes
                // are never read.
                serializer.Serialize(Convert.ToBase64String(ms.GetBuffer()), "AllElements");
            }
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            // The base class gets the first chance at every field, and these field names must
            // match the ones written in Serialize.
            if (base.DeSerialize(deserializer, fieldname, value)) return true;
            if (fieldname == "_points")
            {
                _points = (gPoints)value;
                return true;
            }
            if (fieldname == "IsSolid")
            {
                IsSolid = (bool)value;
                return true;
            }
            if (fieldname == "AllElements")
            {
                var retVal = new List<List<int>>();
                using (var br = new BinaryReader(new MemoryStream(Convert.FromBase64String((string)value))))
                {
                    var elementCount = br.ReadInt32();
                    for (var i = 0; i < elementCount; i++)
                    {
                        var count = br.ReadInt32();
                        var element = new List<int>();
                        for (var j = 0; j < count; j++)
                        {
                            element.Add(br.ReadInt32());
                        }
                        retVal.Add(element);
                    }
                    // The loaded lists replace the element list only after every count and index
                    // has been read.
                    AllElements = retVal;
                }  
                return true;
            }
            return false;
        }

    }
}
