/*
 * vdPointGroup is a VectorDraw figure that keeps a point set in a quad tree, which a background
 * task fills; until that fill ends, readers use the source enumerable instead. Insert and Remove
 * wait for the fill. A point already in the tree is not stored again but counted in a side
 * dictionary, and removals use up that count before touching the tree. Drawing takes the relevant
 * points, skips any that land on an already drawn pixel, and draws boxes of MinSize when pixels
 * are smaller. Bounding box, explode, node snapping and property matching read AllPoints.
 */
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    [Obsolete("Should use vdPointCloud by vdraw whenever possible")]
    public class vdPointGroup : vdFigure
    {
        private QuadTree<gPointQuadObject> _points = null;
        /// <summary>
        /// Holds the source enumerable while the fill runs and is set to null once the tree is
        /// populated, which switches AllPoints and Draw over to the tree.
        /// </summary>
        private IEnumerable<gPoint> _allPoints = null;
        private Task _initTask;
        /// <summary>
        /// Counts extra copies only: a key with count n means n occurrences beyond the single
        /// object stored in the tree.
        /// </summary>
        private Dictionary<gPointQuadObject,int> _duplicateCounts = new Dictionary<gPointQuadObject, int>();
        public double MinSize { get; set; }
        /// <summary>
        /// Starting an empty fill here means _initTask and the tree exist before any Insert or
        /// Remove waits on them.
        /// </summary>
        public vdPointGroup() { SetPoints(Enumerable.Empty<gPoint>()); }
        public vdPointGroup(IEnumerable<gPoint> points)
        {
            SetPoints(points);
        }

        private void SetPoints(IEnumerable<gPoint> points)
        {
            // A fill still running, such as the empty one the parameterless constructor starts,
            // finishes first, so it cannot clear _allPoints or replace the tree of this fill.
            _initTask?.Wait();
            _allPoints = points;
            // The source is enumerated on the task thread, and again by any reader of AllPoints or
            // Draw before the fill clears _allPoints.
            _initTask = Task.Factory.StartNew(() =>
            {
                _points = new QuadTree<gPointQuadObject>(new Tuple<double, double>(1, 1), 100);
                foreach (var p in points)
                {
                    InsertPrivate(p);
                }
                _allPoints = null;
            });
        }

        private IEnumerable<gPoint> AllPoints
        {
            get
            {
                // Flattening the tree yields each stored point once; copies counted in
                // _duplicateCounts are not repeated here.
                return _allPoints ?? _points.GetAllNodes().SelectMany(p => p.Objects).Select(p => p.Point);
            }
        }

        public void Insert(gPoint point)
        {
            _initTask.Wait();
            InsertPrivate(point);
        }

        private void InsertPrivate(gPoint point)
        {
            var objectToAdd = new gPointQuadObject(point);
            // Example: inserting the same point three times stores one tree object and leaves its
            // count at 2.
            if (_points.Contains(objectToAdd))
            {
                var count = 0;
                if (_duplicateCounts.TryGetValue(objectToAdd, out count))
                {
                    _duplicateCounts[objectToAdd] = count + 1;
                }
                else
                {
                    _duplicateCounts.Add(objectToAdd, 1);
                }
            }
            else
            {
                _points.Insert(objectToAdd);
            }
        }

        public void Remove(gPoint point)
        {
            _initTask.Wait();
            var item = new gPointQuadObject(point);
            var count = 0;
            // Continuing the example, removals take the count from 2 to 1, then drop the entry,
            // and only the third removal takes the point out of the tree.
            if (_duplicateCounts.TryGetValue(item, out count))
            {
                if (count == 1)
                {
                    _duplicateCounts.Remove(item);
                }
                else
                {
                    _duplicateCounts[item] = count - 1;
                }
            }
            else
            {
                _points.TryRemove(item);
            }
        }

        public override vdRender.DrawStatus Draw(vdRender render)
        {

            if (ListStart(render))
                return render.StatusDraw;

            var status = base.Draw(render);
            if (status == vdRender.DrawStatus.Successed)
            {
                Action<gPoint> drawPoint;
                // When one pixel is smaller than MinSize drawing units, each point becomes a
                // filled box MinSize wide centred on it instead of a single pixel.
                if (render.PixelSize < MinSize)
                {
                    var offset = new gPoint(MinSize / 2, MinSize / 2);
                    drawPoint = p => render.DrawSolidBoundBox(this, new Box(p - offset, p + offset));
                }
                else
                {
                    drawPoint = p => render.DrawPoint(this, p);
                }
                // During the fill every source point is considered; afterwards only the tree
                // objects SpatialHelper returns for this render.
                var points = _allPoints ?? SpatialHelper.GetRelevantObjects(this, render, _points).Select(p => p.Point);
                var set = new HashSet<gPoint>();
                foreach (var p in points)
                {
                    var screenLoc = render.View2PixelMatrix.Transform(p);
                    // Truncating to int merges points on one pixel: (10.2, 5.9) and (10.8, 5.1)
                    // both give (10, 5), so only the first is drawn.
                    var flooredPoint = new gPoint((int)screenLoc.x, (int)screenLoc.y);
                    if (set.Add(flooredPoint))
                    {
                        drawPoint(p);
                    }
                }
            }
            AfterDraw(render);
            if (ListEnd(render))
                status = render.StatusDraw;
            return status;
        }

        public override Box BoundingBox
        {
            get
            {
                // Rebuilt on every access by visiting all points.
                mBoundBox = new Box();
                foreach (var p in AllPoints)
                {
                    mBoundBox.AddPoint(p);
                }
                return mBoundBox;
            }
        }

        public override vdEntities Explode()
        {
            var entities = new vdEntities();
            entities.SetUnRegisterDocument(Document);
            // Undo recording is off while the temporary vdPoints are built, and PopEnable restores
            // it.
            Document?.UndoHistory.PushEnable(false);
            foreach (var p in AllPoints)
            {
                var point = new vdPoint();
                point.InsertionPoint = p;
                point.SetUnRegisterDocument(Document);
                point.setDocumentDefaults();
                point.PenWidth = this.PenWidth;
                point.PenColor = this.PenColor;
                point.Layer = this.Layer;
                entities.AddItem(point);
            }
            Document?.UndoHistory.PopEnable();
            return entities;
        }

        public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
        {
            // Only NODE snapping is handled; other modes add no snap and return false.
            if (mode != OsnapMode.NODE)
                return false;

            // The pick point is taken into object space, then the smallest |dx|+|dy| wins: from
            // (0,0), (3,0) scores 3 and beats (2,2) at 4. With no points closestPoint stays a new
            // gPoint.
            var view2object = object2viewcs.Clone() as Matrix;
            view2object.Invert();
            var viewPoint = view2object.Transform(pickPoi);
            var closestPoint = new gPoint();
            var minDist = double.PositiveInfinity;
            foreach (var point in AllPoints)
            {
                var dist = Math.Abs(point.x - viewPoint.x) + Math.Abs(point.y - viewPoint.y);
                if (dist < minDist)
                {
                    minDist = dist;
                    closestPoint = point;
                }
            }
            var p = new vdPoint();
            Document?.UndoHistory.PushEnable(false);
                        
            p.SetUnRegisterDocument(Document);
            p.setDocumentDefaults();
            p.InsertionPoint = closestPoint;
            p.getOsnapPoints(object2viewcs, mode, pickPoi, LastPoi, SegCount, osnaps);
            Document?.UndoHistory.PopEnable();
            // The snap the temporary vdPoint added last is carried through view2object, the
            // point's ECS matrix and object2viewcs.
            if (osnaps.Count > 0)
            {
                osnaps[osnaps.Count - 1].Transform(view2object);
                osnaps[osnaps.Count - 1].Transform(p.ECSMatrix);
                osnaps[osnaps.Count - 1].Transform(object2viewcs);
            }
            return true;
        }
        public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
        {
            base.MatchProperties(_from, thisdocument);
            if (_from is vdPointGroup group)
            {
                // SetPoints waits for this group's running fill and refills from the source's
                // points; the source's duplicate counts are not carried over.
                SetPoints(group.AllPoints);
                MinSize = group.MinSize;
            }
        }
    }
}
