using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    /// <summary>
    /// A vectordraw entity for polygons. This exists because vectordraw polygon entities do not draw polygons
    /// correctly and hatch the inside.
    /// 
    /// Note that this needs to be a proxy figure to save to file but not a block
    /// this way it is compatible with pcm and can be converted into hatches
    /// </summary>
    public class vdPolygons : vdFigure, IvdProxyFigure
    {
        /// <summary>
        /// Serialize writes one field per polygon, named Polygons_0, Polygons_1 and so on.
        /// DeSerialize appends any field whose name starts with "Polygons", in the order the fields
        /// are read.
        /// </summary>
        int PolygonCount { get => Polygons.Count; }
        public List<gPolygon> Polygons { get; set; } = new List<gPolygon>();
        public vdPolygons() { }
        public vdPolygons(vdDocument doc)
        {
            SetUnRegisterDocument(doc);
            setDocumentDefaults();
        }
        public vdPolygons(vdDocument doc, List<gPoints> polygons, vdLayer layer)
        {
            SetUnRegisterDocument(doc);
            setDocumentDefaults();
            Polygons = polygons.Select(poly => new gPolygon(poly)).ToList();
            Layer = layer;
        }

        #region Figure implementation
        /// <summary>
        /// Transform all child entities by mat
        /// </summary>
        /// <param name="mat">matrix to transform entity by</param>
        public override void Transformby(Matrix mat)
        {
            // Every polygon is moved before the base transform runs, so the children and the
            // container stay in the same space.
            if (Polygons != null)
            {
                foreach (var block in Polygons)
                {
                    block.Transformby(mat);
                }
            }
            base.Transformby(mat);
        }

        public override void Update()
        {
            base.Update();
        }

        public override vdRender.DrawStatus Draw(vdRender render)
        {
            if (ListStart(render))
                return render.StatusDraw;

            var result = base.Draw(render);
            if (result == vdRender.DrawStatus.Successed)
            {
                foreach (var pline in Polygons)
                {
                    // Stops drawing when input is pending, and reports Halted so the view can
                    // redraw later.
                    if (!render.IsMessageQueEmpty())
                    {
                        result = vdRender.DrawStatus.Halted;
                        break;
                    }
                    DoDraw(pline, render);
                }
                
            }
            AfterDraw(render);
            if (ListEnd(render))
                result = render.StatusDraw;
            return result;
        }

        private void DoDraw(gPolygon polygon, vdRender render)
        {
            // render select is used when choosing entities to draw
            // the way i can distinguish is by checking to see if it is a render select object
            if (render is RenderSelect selectRender)
            {
                // In selection passes, each polygon is pushed as its own figure so it can be
                // picked, and only its filled area is tested.
                selectRender.PushDrawFigureList(polygon);
                selectRender.DrawSolidPolygon(this, polygon.PtList);
                selectRender.PopDrawFigureList();
                return;
            }
            // Fill uses the layer colour with a style value of 50, and the outline is then drawn
            // over it.
            var brush = new vdGdiPenStyle(Layer.PenColor.SystemColor, 50);
            render.PushPenstyle(brush);
            render.DrawSolidPolygon(this, polygon.PtList);
            render.PopPenstyle(); // whenever push pen style is called pop pen style needs to be called afterwards (needs to be put in a finally block if the code doesn't run through anyway
            render.DrawPLine(this, polygon.PtList, 0, default(vdRender.PolylineFlag));
        }

        public override Box BoundingBox
        {
            get
            {
                // Cached until emptied, so polygons changed after the first read do not update the
                // box by themselves.
                if (mBoundBox == null || mBoundBox.IsEmpty)
                {
                    mBoundBox = new Box();
                    foreach (var block in Polygons)
                    {
                        mBoundBox.AddBox(new Box(new gPoint(block.BoundingBox.Left, block.BoundingBox.Bottom), new gPoint(block.BoundingBox.Right, block.BoundingBox.Top)));
                    }
                }
                return mBoundBox;
            }
        }

        private vdPolyline CreatePolyLines(gPolygon polygon)
        {
            var polyline = new vdPolyline(Document);
            polyline.MatchProperties(this, Document);
            polyline.VertexList = new Vertexes(polygon.PtList);
            // Each polygon becomes a separate closed polyline that copies this entity's properties
            // and layer.
            polyline.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
            polyline.Layer = Layer;
            return polyline;
        }

        public override vdEntities Explode()
        {
            var entities = new vdEntities();
            entities.SetUnRegisterDocument(Document);
            // Undo is paused while the polylines are created, and re-enabled after the loop.
            Document?.UndoHistory.PushEnable(false);
            foreach (var polygon in Polygons)
            {
                entities.Add(CreatePolyLines(polygon));
            }
            Document?.UndoHistory.PopEnable();
            return entities;
        }

        public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
        {
            return false;
        }

        public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
        {
            base.MatchProperties(_from, thisdocument);
            if (_from is vdPolygons polygons)
            {
                // Takes copies of the source polygons, so later changes to either entity's polygons
                // do not affect the other.
                Polygons = polygons.Polygons?.Select(p => new gPolygon(p.PtList?.Clone() as gPoints)).ToList();
            }
        }
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            
            for (int i = 0; i < PolygonCount; i++)
            {
                serializer.Serialize(Polygons[i], "Polygons" + string.Format("_{0}", i));
            }
        }
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value)) 
                return true;
            if (fieldname.StartsWith("Polygons") && value != null)
            {
                Polygons.Add((gPolygon)value);
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Serialized as a proxy figure, storing only the point list under the field "PtList".
        /// </summary>
        public class gPolygon : vdFigure, IvdProxyFigure
        {
            public gPolygon(gPoints pts)
            {
                PtList = pts;
            }
            public gPoints PtList { get; set; }
            public override Box BoundingBox
            {
                get
                {
                    if (mBoundBox == null || mBoundBox.IsEmpty)
                    {
                        mBoundBox = new Box();
                        mBoundBox.AddPoints(PtList);
                    }
                    return mBoundBox;
                }
            }
            public override void Serialize(Serializer serializer)
            {
                base.Serialize(serializer);
                serializer.Serialize(PtList, "PtList");
            }
            public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
            {
                if (base.DeSerialize(deserializer, fieldname, value)) return true;

                if (fieldname == "PtList")
                {
                    PtList = (gPoints)value;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Transform this polygon by the matrix mat
            /// </summary>
            public override void Transformby(Matrix mat)
            {
                // An identity matrix or a missing point list leaves the polygon unchanged.
                if (mat.IsUnitMatrix() || PtList == null)
                    return;
                var ecsmat = ECSMatrix * mat;
                // Transforms a copy, then swaps it in, so any other holder of the old point list
                // keeps its original points.
                var lst = PtList.Clone() as gPoints;
                mat.Transform(lst);
                PtList = lst;
                base.Transformby(mat);
            }

            /// <summary>
            /// Get Snapable points for this figure.
            /// </summary>
            /// <param name="object2viewcs">Object space to viw space matrix</param>
            /// <param name="mode">Osnap Mode</param>
            /// <param name="pickPoi">Point where snap was evoked</param>
            /// <param name="LastPoi">LastPoint if the command ran stays one for free hand snaps</param>
            /// <param name="SegCount">Number of segments a curve will be devided when osnap is tangent or nearest</param>
            /// <param name="osnaps">Returns the points calculated</param>
            /// <returns>True if a point/points are calculated else false</returns>
            public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
            {
                if (mode == OsnapMode.NONE)
                    return false;
                int count = osnaps.Count;

                // END snaps every vertex. All other modes are handed to a temporary polyline
                // through the same points.
                if (mode == OsnapMode.END)
                {
                    foreach (var pt in PtList)
                    {
                        osnaps.AddItem(new OsnapPoint(pt, mode, object2viewcs, ECSMatrix,
                                    OsnapPoint.PointCoordSystem.vdRenderCS, this, osnaps.RenderingObject as IvdRenderViewProperties));
                    }
                }
                else
                {
                    return (new vdPolyline(null, new Vertexes(PtList))).getOsnapPoints(object2viewcs, mode, pickPoi, LastPoi, SegCount, osnaps);
                }
                // True only when this call added at least one snap.
                return count != osnaps.Count;
            }
        }
    }
}
