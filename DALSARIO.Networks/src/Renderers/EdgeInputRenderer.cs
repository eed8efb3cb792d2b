/*
 * Draws rubber-band feedback while an edge is entered point by point. A dimension runs from the
 * last fixed point to the cursor and shows its length, and each confirmed intermediate point adds
 * a grey line from the previous point. Setting the start point clears those lines, re-anchors the
 * dimension and subscribes to the action's intermediate list. From then on, lines are added or
 * removed as points are added to or taken from that list.
 */
using DALSARIO.Networks.InputTools;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using System.ComponentModel;
using DALSARIO.VectorDrawUtilities.Convertor;
using System.Collections.Generic;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;
using VectorDraw.Geometry;

namespace DALSARIO.Networks.Renderers
{
    public class EdgeInputRenderer : ActionRendererBase<EdgeInputAction>
    {
        /// <summary>
        /// The dimension is created on the first start point and reused after that.
        /// </summary>
        private vdDimension _currLine = null;
        private readonly List<vdLine> _entities = new List<vdLine>();

        public EdgeInputRenderer(EdgeInputAction drainInputAction) : base(drainInputAction)
        {
        }

        protected override void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Cursor moves only stretch the dimension's free end. Its line and text positions are
            // kept at the midpoint between the two definition points.
            if(e.PropertyName == nameof(EdgeInputAction.ActualPosition) && this._currLine != null)
            {
                this._currLine.DefPoint2 = base.Action.ActualPosition.ToGPoint();
                this._currLine.LinePosition = this._currLine.TextPosition = (this._currLine.DefPoint1 + this._currLine.DefPoint2) / 2.0;

                this._currLine.Update();
            }
            else if (e.PropertyName == nameof(EdgeInputAction.StartPoint))
            {
                foreach(var p in this._entities)
                {
                    base.Figures.Remove(p);
                }
                this._entities.Clear();

                if (this._currLine == null)
                {
                    this._currLine = base.CreateDimension();
                    // The text height is 15 pixels converted to drawing units, so the label keeps
                    // its on-screen size. OnZoomChanged repeats this whenever the zoom changes.
                    this._currLine.TextHeight = this.Document.Model.PixelSize * 15;
                    this._currLine.PenColor.FromRGB(100, 100, 100);
                    base.Figures.Add(this._currLine);
                }

                this._currLine.DefPoint1 = this._currLine.DefPoint2 = this._currLine.LinePosition = new gPoint(
                        base.Action.StartPoint.X,
                        base.Action.StartPoint.Y);

                this._currLine.Update();

                base.Action.Intermediates.CollectionChanged += OnIntermediatesChanged;
            }
        }

        protected override void OnZoomChanged()
        {
            if(this._currLine != null)
            {
                this._currLine.TextHeight = this.Document.Model.PixelSize * 15;
                this._currLine.Update();
            }
        }

        private void OnIntermediatesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed points are taken off the end: one line is dropped for each removed item,
            // whatever the removed items are. The dimension then restarts from the last remaining
            // line's end, or from the start point when no lines are left.
            if (e.OldItems != null)
            {
                for (int i = 0; i < e.OldItems.Count; i++)
                {
                    var poly = this._entities.Last();

                    base.Figures.Remove(poly);
                    this._entities.Remove(poly);
                }

                gPoint p = new gPoint(base.Action.StartPoint.X, base.Action.StartPoint.Y);

                if (this._entities.Any())
                {
                    p = this._entities.Last().EndPoint;
                }

                this._currLine.DefPoint1 = p;
                this._currLine.LinePosition = this._currLine.TextPosition = (this._currLine.DefPoint1 + this._currLine.DefPoint2) / 2.0;
            }

            if (e.NewItems != null)
            {
                // Each add notification must carry exactly one point, because Single throws
                // otherwise.
                PointD item = e.NewItems.Cast<PointD>().Single();

                var itemP = new gPoint(item.X, item.Y);

                var line = base.Create<vdLine>();
                // The new line starts where the dimension currently starts, which is the previous
                // fixed point. The dimension's start then moves to the new point.
                line.StartPoint = this._currLine.DefPoint1;
                line.EndPoint = itemP;
                line.PenColor.FromRGB(100, 100, 100);

                base.Figures.Add(line);
                this._entities.Add(line);

                this._currLine.DefPoint1 = itemP;
                this._currLine.LinePosition = this._currLine.TextPosition = (this._currLine.DefPoint1 + this._currLine.DefPoint2) / 2.0;
            }

            this._currLine.Update();
        }
    }
}
