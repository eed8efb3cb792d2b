/*
 * Wraps one VectorDraw vdSelection held in m_vds and forwards nearly every member to it through
 * Me, so the wrapper keeps little state of its own beyond that reference and a disposed flag. The
 * selection is filled in one of two ways. In code, points or rectangles are turned into gPoints
 * and passed to Select with a chosen mode. Interactively, the active layout's action utility runs
 * a window pick whose result replaces m_vds. Enumeration wraps each held figure in a VGeometry,
 * and every forwarding member needs m_vds to be set, which the parameterless constructor, a null
 * argument and Dispose all leave unset.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public sealed class VSelection : IEnumerable, IDisposable
    {
        /// <summary>
        /// The wrapped selection. A successful window pick reassigns it and Dispose clears it, so a
        /// reference taken from Me earlier keeps pointing at the old object.
        /// </summary>
        private vdSelection m_vds;

        /// <summary>
        /// Set by the first Dispose so that later calls do nothing.
        /// </summary>
        private bool disposed;

        public vdSelection Me
        {
            get
            {
                return m_vds;
            }
        }

        public int Count
        {
            get
            {
                return Me.Count;
            }
        }

        public bool FreezeEvents
        {
            get
            {
                return Me.FreezeEvents;
            }
            set
            {
                Me.FreezeEvents = value;
            }
        }

        public bool Highlight
        {
            get
            {
                return Me.HighLight;
            }
            set
            {
                Me.HighLight = value;
            }
        }

        public string Name
        {
            get
            {
                return Me.Name;
            }
            set
            {
                Me.Name = value;
            }
        }

        public VSelection()
        {
        }

        /// <summary>
        /// A null argument leaves m_vds null. The StartSelectAtWindow methods then return false,
        /// while the forwarding members have no object to forward to.
        /// </summary>
        public VSelection(vdSelection obj)
        {
            if (!(obj == null))
            {
                m_vds = obj;
                return;
            }
        }

        public bool ApplyFilter(eFilterObject filter)
        {
            return Me.ApplyFilter(filter.Me);
        }

        public void Draw(vdRender render, vdLights lights)
        {
            Me.Draw(render, lights);
        }

        public void FilterSelect(eFilterObject filter)
        {
            Me.FilterSelect(filter.Me);
        }

        public Box GetBounds()
        {
            return Me.GetBoundingBox();
        }

        public void Invalidate()
        {
            Me.Invalidate();
        }

        public void RemoveAll()
        {
            Me.RemoveAll();
        }

        public void RemoveAt(int index)
        {
            Me.RemoveAt(index);
        }

        /// <summary>
        /// Lets the user drag a window starting at a screen point. A successful pick replaces m_vds
        /// with the engine's out selection, so the current items are copied first and added back
        /// afterwards, giving a selection that accumulates across calls.
        /// </summary>
        public bool StartSelectAtWindow(System.Drawing.Point pt)
        {
            if (Me != null)
            {
                // The copy is taken before the call because m_vds points at a different selection
                // once a pick succeeds.
                vdSelection previous = new vdSelection();
                for (int i = 0; i < Me.Count; i++)
                {
                    previous.AddItem(Me[i], false, vdSelection.AddItemCheck.AllwaysAdd);
                }
                vdSelection picked;
                // On any status other than Succeeded, m_vds is left as it was and the copy is
                // dropped, so the earlier items stay selected.
                if (Me.Document.ActiveLayOut.ActionUtility.getUserStartWindowSelection(pt, out picked) == StatusCode.Succeeded)
                {
                    m_vds = picked;
                    // Example: with 3 items held and 2 picked, m_vds becomes the picked selection,
                    // with its 2 items first and the 3 earlier ones appended after them.
                    for (int j = 0; j < previous.Count; j++)
                    {
                        Me.AddItem(previous[j], true, vdSelection.AddItemCheck.AllwaysAdd);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same accumulating pick as the screen-point overload, but the start point comes from a
        /// Point3D whose X and Y go into a gPoint, so Z is dropped.
        /// </summary>
        public bool StartSelectAtWindow(Point3D pt)
        {
            if (Me != null)
            {
                vdSelection vdSelection = new vdSelection();
                for (int i = 0; i < Me.Count; i++)
                {
                    vdSelection.AddItem(Me[i], false, vdSelection.AddItemCheck.AllwaysAdd);
                }
                VectorDraw.Professional.vdCollections.vdSelection picked;
                if (Me.Document.ActiveLayOut.ActionUtility.getUserStartWindowSelection(new gPoint(pt.X, pt.Y), out picked) == StatusCode.Succeeded)
                {
                    m_vds = picked;
                    for (int j = 0; j < vdSelection.Count; j++)
                    {
                        Me.AddItem(vdSelection[j], true, vdSelection.AddItemCheck.AllwaysAdd);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike StartSelectAtWindow, this does not keep the earlier items. A successful pick
        /// replaces m_vds with the engine's out selection; a failed one leaves it as it was.
        /// </summary>
        public bool StartSelectAtWindowClearPrevious(Point3D pt)
        {
            if (Me != null)
            {
                vdSelection picked;
                if (Me.Document.ActiveLayOut.ActionUtility.getUserStartWindowSelection(new gPoint(pt.X, pt.Y), out picked) != StatusCode.Succeeded)
                    return false;
                m_vds = picked;
                return true;
            }
            return false;
        }

        public void RenderToGraphics(System.Drawing.Graphics gr, System.Drawing.Bitmap bitmap, System.Drawing.Color bkColor, vdRender renderProps, System.Drawing.Size imgSize, Box renderArea)
        {
            Me.RenderToGraphics(gr, bitmap, bkColor, renderProps, imgSize, renderArea);
        }

        public bool Select(RenderSelect.SelectingMode mode, gPoints pts)
        {
            return Me.Select(mode, pts);
        }

        public void ShowGrips(bool nvalue)
        {
            Me.ShowGrips(nvalue);
        }

        public System.Drawing.Bitmap ToImage(System.Drawing.Color bkColor, vdRender renderProps, System.Drawing.Size imgSize, Box renderArea)
        {
            return Me.ToImage(bkColor, renderProps, imgSize, renderArea);
        }

        public void TransformBy(Matrix mat)
        {
            Me.Transformby(mat);
        }

        /// <summary>
        /// Passes the VMatrix's m_mat to the same Transformby call.
        /// </summary>
        public void TransformBy(VMatrix mat)
        {
            Me.Transformby(mat.m_mat);
        }

        /// <summary>
        /// Renders on black at width by height pixels with null render properties, over a Box
        /// widened by the document's ViewSize. It reads m_vds directly, so m_vds and its Document
        /// must be set.
        /// </summary>
        public System.Drawing.Image RenderToBitmap(int width, int height)
        {
            Box box = new Box();
            box.AddWidth(m_vds.Document.ViewSize);
            return ToImage(System.Drawing.Color.Black, null, new System.Drawing.Size(width, height), box);
        }

        public void SelectAll()
        {
            // Uses the AllInvisible selecting mode with no points.
            Me.Select(RenderSelect.SelectingMode.AllInvisible);
        }

        /// <summary>
        /// LastEntity mode needs no points.
        /// </summary>
        public void SelectLast()
        {
            Me.Select(RenderSelect.SelectingMode.LastEntity);
        }

        /// <summary>
        /// Two opposite corners, lower-left then upper-right, define a crossing window, and the
        /// result of Select is discarded. Example: a rect with Left 0, Bottom 0, Right 10 and Top 5
        /// passes (0,0) and (10,5).
        /// </summary>
        public void SelectInRect(RectangleD rect)
        {
            gPoints gPoints = new gPoints();
            gPoints.Add(new gPoint(rect.Left, rect.Bottom));
            gPoints.Add(new gPoint(rect.Right, rect.Top));
            RenderSelect.SelectingMode mode = RenderSelect.SelectingMode.CrossingWindow;
            Me.Select(mode, gPoints);
        }

        /// <summary>
        /// Unlike SelectInRect, the rectangle goes in as a four-vertex polygon in Polygon mode,
        /// with corners in the order lower-left, lower-right, upper-right, upper-left. The result
        /// of Select is discarded.
        /// </summary>
        public void SelectRect(RectangleD rect)
        {
            gPoints gPoints = new gPoints();
            gPoints.Add(new gPoint(rect.Left, rect.Bottom));
            gPoints.Add(new gPoint(rect.Right, rect.Bottom));
            gPoints.Add(new gPoint(rect.Right, rect.Top));
            gPoints.Add(new gPoint(rect.Left, rect.Top));
            RenderSelect.SelectingMode mode = RenderSelect.SelectingMode.Polygon;
            Me.Select(mode, gPoints);
        }

        /// <summary>
        /// Single-point pick that returns Select's result. The Point3D overload below does the same
        /// through its own ToGPoint.
        /// </summary>
        public bool SelectAt(PointD pt)
        {
            gPoints gPoints = new gPoints();
            gPoints.Add(pt.ToGPoint());
            return Me.Select(RenderSelect.SelectingMode.OnePoint, gPoints);
        }

        public bool SelectAt(Point3D pt)
        {
            gPoints gPoints = new gPoints();
            gPoints.Add(pt.ToGPoint());
            return Me.Select(RenderSelect.SelectingMode.OnePoint, gPoints);
        }

        /// <summary>
        /// Each step casts the item to vdFigure and yields a new VGeometry around it, so two
        /// enumerations give different wrapper objects for the same figures.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (VectorDraw.Professional.vdPrimaries.vdFigure item in m_vds)
            {
                yield return new VGeometry(item);
            }
        }

        /// <summary>
        /// Same call as RemoveAll, but made through the field rather than through Me.
        /// </summary>
        public void ClearAll()
        {
            m_vds.RemoveAll();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only drops the reference. Nothing is called on the vdSelection itself.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && m_vds != null)
                {
                    m_vds = null;
                }
                disposed = true;
            }
        }
    }


}
