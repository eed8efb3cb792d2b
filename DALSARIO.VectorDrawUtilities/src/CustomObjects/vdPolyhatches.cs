/*
 * A custom VectorDraw figure that holds one shared point list and many hatch elements. Each
 * element is a list of loops, and each loop is a list of indices into the point list. Elements are
 * stored in a quad tree keyed by their 2D bounds, and drawing, exploding and property copying all
 * read them back from the tree. A single accumulated scale factor is multiplied into the points
 * when drawing, when building the bounding box and when exploding. Scale clears the cached box so
 * that it is rebuilt on the next read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
	public class vdPolyhatches : vdFigure, IScaleObject
	{
		/// <summary>
		/// Collects the index lists of the objects in every node of the tree, following the order
		/// of GetAllNodes.
		/// </summary>
		private IEnumerable<List<List<int>>> AllElements => _elementTree.GetAllNodes().SelectMany(p => p.Objects).Select(p => p.PointIndices);

		private class PolyHatch : DALSARIO.Geometry.DataStructure.Trees.Quad.IQuadObject
		{
			public PolyHatch(List<DALSARIO.Geometry.Point3D> allPoints, List<List<int>> pointIndices)
			{
				// An element with no loops throws. An element whose loops are all empty passes
				// this check and keeps infinite bounds.
				if( !pointIndices.Any() )
					throw new ArgumentException("Element must have points");

				this.PointIndices = pointIndices;

				double minX = double.PositiveInfinity;
				double minY = double.PositiveInfinity;
				double maxX = double.NegativeInfinity;
				double maxY = double.NegativeInfinity;
				// Bounds cover X and Y only. For indices that point at (0,0), (2,1) and (1,3), the
				// rectangle runs from (0,0) to (2,3). Every index must be valid in allPoints.
				foreach( var p in pointIndices.SelectMany(i => i) )
				{
					var pt = allPoints[p];
					if( pt.X < minX ) minX = pt.X;
					if( pt.X > maxX ) maxX = pt.X;
					if( pt.Y < minY ) minY = pt.Y;
					if( pt.Y > maxY ) maxY = pt.Y;
				}

				this.Bounds = new DALSARIO.Geometry.RectangleD(new DALSARIO.Geometry.PointD(minX, minY), new DALSARIO.Geometry.PointD(maxX, maxY));
			}

			public List<List<int>> PointIndices { get; private set; }

			public DALSARIO.Geometry.RectangleD Bounds { get; private set; }

			/// <summary>
			/// Bounds has a private setter and is set once in the constructor, so handlers are
			/// accepted and then dropped.
			/// </summary>
			public event EventHandler BoundsChanged
			{
				add
				{
					// ignore
				}
				remove
				{
					// ignore
				}
			}
		}


		/// <summary>
		/// Product of all Scale calls, starting at 1. Scale(2) followed by Scale(3) gives 6.
		/// </summary>
		double _scaleFactor = 1;
		private DALSARIO.Geometry.DataStructure.Trees.Quad.QuadTree<PolyHatch> _elementTree;
		private List<DALSARIO.Geometry.Point3D> _points;


		public vdPolyhatches()
			: base()
		{
		}


		public vdPolyhatches(List<DALSARIO.Geometry.Point3D> points, List<List<List<int>>> elements, vdDocument doc)
			: base()
		{
			_points = points;
			Init(points, elements);

			this.SetUnRegisterDocument(doc);
			this.setDocumentDefaults();
		}


		private void Init(List<DALSARIO.Geometry.Point3D> points, List<List<List<int>>> elements)
		{
			_points = points;
			// A new tree is created on each call, so any elements from an earlier Init are
			// discarded.
			_elementTree = new DALSARIO.Geometry.DataStructure.Trees.Quad.QuadTree<PolyHatch>(new Tuple<double, double>(1, 1), 10);

			foreach( var element in elements )
			{
				_elementTree.Insert(new PolyHatch(points, element));
			}
		}


		public void Scale(double scaleFactor)
		{
			_scaleFactor *= scaleFactor;
			mBoundBox = null;
		}


		public override vdRender.DrawStatus Draw(vdRender render)
		{
			if( base.ListStart(render) )
				return render.StatusDraw;

			var ret = base.Draw(render);
			if( ret == vdRender.DrawStatus.Successed )
			{
				// Drawing applies the scale factor, as BoundingBox and Explode do.
				foreach( var element in _elementTree.GetAllNodes().SelectMany(n => n.Objects).Select(w => w.PointIndices) )
				{
					var hatch = new VectorDraw.DrawElements.grHatch();

					// Each loop becomes one polyline in the same grHatch, so an element with two
					// loops is drawn as one hatch with two boundaries.
					foreach( var linePts in element )
					{
						var lPtL = new VectorDraw.Geometry.gPoints();
						foreach( var lPt in linePts )
						{
							lPtL.Add((_points[lPt] * _scaleFactor).ToGPoint());
						}
						var gLine = new VectorDraw.DrawElements.grPLine(lPtL);

						hatch.Elements.AddItem(gLine);
					}

					hatch.Draw(render);
				}
			}


			base.AfterDraw(render);
			if( base.ListEnd(render) )
				ret = render.StatusDraw;

			return ret;
		}


		public override Box BoundingBox
		{

			get
			{
				// The box is rebuilt when it is null or empty. It spans every stored point,
				// including points that no element references.
				if( mBoundBox == null || mBoundBox.IsEmpty )
				{
					mBoundBox = new VectorDraw.Geometry.Box();

					foreach( var p in _points )
						mBoundBox.AddPoint((p * _scaleFactor).ToGPoint());
				}

				return mBoundBox;
			}

		}


		public override vdEntities Explode()
		{
			var ret = new vdEntities();
			ret.SetUnRegisterDocument(this.Document);
			// Undo recording is switched off while the pieces are built and restored by PopEnable.
			// With no document, both steps are skipped.
			this.Document?.UndoHistory.PushEnable(false);

			foreach( var elementParts in this.AllElements )
			{
				var line = new vdPolyhatch(this.Document);
				// The same closed polyline object goes both into the result and into the element's
				// vdPolyhatch boundary, so an element with two loops yields three entities.
				foreach( var linePts in elementParts )
				{
					var pLine = new VectorDraw.Professional.vdFigures.vdPolyline(this.Document);
					foreach( var lPt in linePts )
					{
						pLine.VertexList.Add((_points[lPt] * _scaleFactor).ToGPoint());
					}

					pLine.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
					pLine.Layer = this.Layer;
					pLine.PenColor = this.PenColor;

					line.PolyCurves.AddItem(new vdCurves(new vdCurve[] { pLine }));

					ret.Add(pLine);
				}
				// The pen width is scaled along with the points. The fill color and the background
				// color both come from PenColor.
				line.PenWidth = this.PenWidth * _scaleFactor;
				line.PenColor = this.PenColor;
				line.Layer = this.Layer;
				line.HatchProperties = new vdHatchProperties(VectorDraw.Professional.Constants.VdConstFill.VdFillModePattern);
				line.HatchProperties.HatchScale = 0.5;
				line.HatchProperties.FillColor = base.PenColor;
				line.HatchProperties.FillBkColor = base.PenColor;
				line.HatchProperties.Solid2dTransparency = base.PenColor.AlphaBlending;

				ret.AddItem(line);
			}

			this.Document?.UndoHistory.PopEnable();

			return ret;
		}


		public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
		{
			return false;
		}


		public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
		{
			// Copy the base object's properties
			base.MatchProperties(_from, thisdocument);

			// Then add mine
			vdPolyhatches from = _from as vdPolyhatches;

			if( from != null )
			{
				// The point list is shared with the source, not copied, and a new tree is built
				// from the source's elements.
				Init(from._points, from.AllElements.ToList());
				_scaleFactor = from._scaleFactor;
			}
		}
	}
}
