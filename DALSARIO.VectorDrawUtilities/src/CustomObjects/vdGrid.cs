/*
 * Draws a rectangular grid of lines around an insertion point, reaching Left/Right and Bottom/Top
 * from it, with lines every XInterval/YInterval and optional edge lines where an edge is not on an
 * interval. The lines are built lazily into a cached vdEntities collection, which drawing, bounds,
 * transform, snapping, intersection and explode all read, and Update drops that cache. A grid
 * created as a copy of another forwards Entities to that original, and intersecting the copy with
 * its original yields every grid node.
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
using System.Linq;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
	public class vdGrid : vdFigure
	{
		/// <summary>
		/// When this is set, the grid is a copy: Entities comes from the original, and
		/// IntersectWith against the original returns node points.
		/// </summary>
		private readonly vdGrid _original;
		private vdEntities _entities;
		public vdGrid(vdGrid copyOf, vdDocument doc)
			{
				_original = copyOf;
				MatchProperties(copyOf, doc);
			}
		public vdGrid()
		{
			InsertionPoint = new gPoint();
		}

		public gPoint InsertionPoint { get; set; }
		public double Left { get; set; }
		public double Right { get; set; }
		public double Top { get; set; }
		public double Bottom { get; set; }
		public double XInterval { get; set; }
		public double YInterval { get; set; }
		public bool HasTopLine { get; set; }
		public bool HasBottomLine { get; set; }
		public bool HasLeftLine { get; set; }
		public bool HasRightLine { get; set; }

		// Grid consists of lines, so we at the time we create the lines and cache them
		private void AddLine(vdEntities res, gPoint from, gPoint to)
		{
			// Each line takes this grid's pen width, colour and layer when it is built, so later
			// changes show only after Update clears the cache.
			var line = new vdLine(Document)
				{
					StartPoint = from,
					EndPoint = to,
					PenWidth = this.PenWidth,
					PenColor = this.PenColor,
					Layer = this.Layer
				};
			res.Add(line);
		}

		private IEnumerable<double> Xs
		{
			get
			{
				// Offsets are relative to InsertionPoint.x, and truncating to whole intervals
				// keeps the regular lines on multiples of XInterval. For example, Left 25, Right
				// 35 and interval 10, with both edge flags set, yield -25, -20, -10, 0, 10, 20,
				// 30, 35.
				double leftRounded = ((int)(Left / XInterval)) * XInterval;
					if (HasLeftLine && leftRounded != Left)
					{
						yield return -Left;
					}
					var xOffset = -leftRounded;
					while (xOffset <= Right)
					{
						yield return xOffset;
						xOffset += XInterval;
					}
					var roundRight = ((int)(Right / XInterval)) * XInterval;
					if (HasRightLine && roundRight != Right)
					{
						yield return Right;
					}
			}
		}
		private IEnumerable<double> Ys
		{
			get
			{
				// This uses the same scheme as Xs on the vertical axis, relative to
				// InsertionPoint.y, with Bottom and Top as the bounds.
				double bottomRounded = ((int)(Bottom / YInterval)) * YInterval;
					if (HasBottomLine && bottomRounded != Bottom)
					{
						yield return -Bottom;
					}
					var yOffset = -bottomRounded;
					while (yOffset <= Top)
					{
						yield return yOffset;
						yOffset += YInterval;
					}
					var roundTop = ((int)(Top / YInterval)) * YInterval;
					if (HasTopLine && roundTop != Top)
					{
						yield return Top;
					}
			}   
		}

		public vdEntities Entities
		{
			get
			{
				if (_original != null) return _original.Entities;
					if (_entities == null)
					{
						// Undo recording is switched off while the lines are created and restored
						// afterwards, so building the cache leaves no undo entries.
						Document?.UndoHistory.PushEnable(false);
						var result = new vdEntities();
						foreach (var xOffset in Xs)
						{
							var x = InsertionPoint.x + xOffset;
							// Vertical lines run the full height, from InsertionPoint.y - Bottom
							// to InsertionPoint.y + Top, and the horizontal lines below span from
							// Left to Right.
							AddLine(result, new gPoint(x, InsertionPoint.y - Bottom), new gPoint(x, InsertionPoint.y + Top));
						}
						foreach (var dy in Ys)
						{
							var y = InsertionPoint.y + dy;
							AddLine(result, new gPoint(InsertionPoint.x - Left, y), new gPoint(InsertionPoint.x + Right, y));
						}

						Document?.UndoHistory.PopEnable();
						_entities = result;
					}
					return _entities;
			}
		}
		public override void Update()
		{
			base.Update();
			_entities = null;
		}

		public override vdRender.DrawStatus Draw(vdRender render)
		{
			if (ListStart(render)) return render.StatusDraw;
			var status = base.Draw(render);
			if (status == vdRender.DrawStatus.Successed)
			{
				foreach (vdLine line in Entities)
				{
					render.DrawLine(this, line.StartPoint, line.EndPoint);
				}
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
				// Bounds come from the cached lines and are recomputed only while the stored box
				// is null or empty.
				if (mBoundBox == null || mBoundBox.IsEmpty) { mBoundBox = Entities.GetBoundingBox(true, true); }
				return mBoundBox;
			}
		}
		public override void Transformby(Matrix mat)
		{
			if (Entities == null) return;
				base.Transformby(mat);
				// The scale factor of the matrix is applied to both axes and the insertion point is
				// transformed; the grid stays axis-aligned, so rotation is not carried into these values.
				var scale = Math.Sqrt(mat.A00 * mat.A00 + mat.A10 * mat.A10);
				XInterval *= scale;
				YInterval *= scale;
				Left *= scale;
				Right *= scale;
				Top *= scale;
				Bottom *= scale;
				InsertionPoint = mat.Transform(InsertionPoint);
		}
		/// <summary>
		/// Returns the cached collection itself, not a copy.
		/// </summary>
		public override vdEntities Explode() => Entities;
		public override bool IntersectWith(vdFigure pEntity, VdConstInters intersectOption, gPoints intPoints)
		{
			var res = false;
				if (pEntity is vdGrid)
				{
					if (_original == null) return false;
						if (_original == pEntity)
						{
							foreach (var y in Ys)
							{
								foreach (var x in Xs)
								{
									// Node positions are computed straight from the offsets
									// instead of by intersecting lines.
									intPoints.Add(new gPoint(x, y) + InsertionPoint);
								}
							}
							return Xs.Any() && Ys.Any();
						}
				}
				// In any other case the result is the union of each grid line's own intersection
				// with the other figure.
				foreach (vdLine vline in Entities) res |= vline.IntersectWith(pEntity, intersectOption, intPoints);
				return res;
		}
		public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
		{
			// Builds a pick box PickSize pixels wide around pickPoi in view coordinates.
			// Subtracting the transformed origin removes the matrix translation, so only the
			// scaled pixel offsets are added, and z runs from -1 to 1.
			var size = ((vdRender)Document.ActiveActionRender).GlobalProperties.PickSize;
				var scaled = new Box();
				var translated = pickPoi - Document.ActionLayout.Pixel2ViewMatrix.Transform(new gPoint());
				scaled.AddPoint(translated + Document.ActionLayout.Pixel2ViewMatrix.Transform(new gPoint(-size / 2, -size / 2, -1)));
				scaled.AddPoint(translated + Document.ActionLayout.Pixel2ViewMatrix.Transform(new gPoint(size / 2, size / 2, 1)));
				var res = false;
				// Only lines that cross the pick box are asked for snap points.
				foreach (vdLine entity in
					from vdLine l in Entities
					where scaled.CheckLineBox(l.StartPoint, l.EndPoint)
					select l)
				{
					res |= entity.getOsnapPoints(object2viewcs, mode, pickPoi, LastPoi, SegCount, osnaps);
				}
				return res;
		}

		public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
		{
			base.MatchProperties(_from, thisdocument);
				var from = _from as vdGrid;
				if (from != null)
				{
					InsertionPoint = from.InsertionPoint;
					Top = from.Top;
					Bottom = from.Bottom;
					Left = from.Left;
					Right = from.Right;
					XInterval = from.XInterval;
					YInterval = from.YInterval;
					HasTopLine = from.HasTopLine;
					HasBottomLine = from.HasBottomLine;
					HasRightLine = from.HasRightLine;
					HasLeftLine = from.HasLeftLine;
				}
		}
	}
}
