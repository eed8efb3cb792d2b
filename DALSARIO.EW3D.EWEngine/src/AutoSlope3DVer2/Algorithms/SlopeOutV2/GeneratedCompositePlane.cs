/*
 * Grows a slope surface one layer at a time from a CompositePlane and turns each layer into a
 * triangle mesh. GeneratePlane reads the definition's ray groups into two 3D edges. The
 * constructor wraps the first pair in a PlanePart, and each later MoveNext advances the
 * definition's front, chains a new PlanePart onto the previous one and recomputes the open bottom
 * lines. Only the newest part's BottomLineRemoved event is subscribed, and OnBottomLineUpdate cuts
 * removed stretches out of those lines; generation stops once none remain. The collected parts
 * then supply result polygons and vertical wall meshes.
 */
using DigitalRune.Geometry.Meshes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
	internal class GeneratedCompositePlane
	{
		public readonly CompositePlane Definition;
		/// <summary>
		/// Parts in creation order; each part after the first is built from its predecessor.
		/// </summary>
		private readonly List<PlanePart> _parts;

		public GeneratedCompositePlane(CompositePlane definition)
		{
			this.Definition = definition;
			this._parts = new List<PlanePart>();
			var initModel = GeneratePlane();
			// When both edges are shorter than 0.1 the plane is degenerate: no part is created and
			// MoveNext returns null straight away.
			const double distanceTolerance = 0.1;
			if (initModel.Item1.Length < distanceTolerance && initModel.Item2.Length < distanceTolerance)
			{
				// useless
				this.BottomLines = new List<LineD>();
			}
			else
			{
                var newModel = new PlanePart(initModel.Item1, initModel.Item2, this.Definition.IsCutSlope
					, this.Definition.CurrDirection);
				// The allowed lines start from the plan view of the first edge, reversed.
				this.BottomLines = newModel.InitAllowedTopLines(new List<LineD> { 
					(LineD) initModel.Item1.Reverse()}
                    , Definition as BoundedCompositePlane);
                newModel.BottomLineRemoved += OnBottomLineUpdate;
                this._parts.Add(newModel);
			}
		}

        /// <summary>
        /// The first MoveNext reuses the part made in the constructor and does not advance the
        /// definition.
        /// </summary>
        private bool _firstCall = true;
        public SlopeMeshShape MoveNext()
        {
            return MoveNext(default);
        }
        public SlopeMeshShape MoveNext(PointD offset)
		{
			// After the first call, generation ends once OnBottomLineUpdate has emptied
			// BottomLines.
			if (!this._firstCall)
			{
				if (!this.ShouldContinue)
					return null;
			}
			else
			{
				if (this._parts.Count == 0)
					return null;
			}

			if (!this._firstCall)
			{
				Definition.MoveNextFront();
			}

			var model = GeneratePlane();

			var modelEnd = this._parts[this._parts.Count - 1];
			if (!this._firstCall)
			{
				modelEnd = new PlanePart(this._parts[this._parts.Count - 1], model.Item2,
					this.Definition.IsCutSlope, this.Definition.CurrDirection);
			    // Each new part recomputes BottomLines from the previous set, so earlier trimming
			    // carries forward.
			    this.BottomLines = modelEnd.InitAllowedTopLines(this.BottomLines, Definition as BoundedCompositePlane);
                // initialize events
                this._parts[this._parts.Count - 1].BottomLineRemoved -= this.OnBottomLineUpdate;
                modelEnd.BottomLineRemoved += this.OnBottomLineUpdate;
				this._parts.Add(modelEnd);
			}
			this._firstCall = false;

			var dc1 = model.Item1.StartPoint.Convert(offset);
            var dc2 = model.Item2.StartPoint.Convert(offset);
            var dcnext1 = model.Item1.EndPoint.Convert(offset);
            var dcnext2 = model.Item2.EndPoint.Convert(offset);

			// When the first edge collapses to a point after conversion, one triangle replaces the
			// quad; the next check does the same for the second edge.
			if (dc1 == dcnext1)
			{
				return new SlopeMeshShape(
					new TriangleMesh(3, 3)
					{
						Vertices = new List<Vector3F> { dc1, dc2 , dcnext2 }
						,Indices= new List<int> { 0, 1, 2 }
					},
					this.Definition.LineIndex, GetNeigbourIndices(), modelEnd);
			}
			if (dc2 == dcnext2)
			{
				return new SlopeMeshShape(
					new TriangleMesh(3, 3)
					{
						Vertices = new List<Vector3F> { dc1, dcnext1, dcnext2 }
						,Indices= new List<int> { 0, 1, 2 }
					},
					this.Definition.LineIndex, GetNeigbourIndices(), modelEnd);
			}
			// The quad is split into the triangles (dc1, dc2, dcnext1) and (dc2, dcnext2,
			// dcnext1).
			return new SlopeMeshShape(
				new TriangleMesh(4, 6)
				{
					Vertices = new List<Vector3F> {dc1, dc2, dcnext1, dcnext2}
					,Indices= new List<int> {0, 1, 2 , 1, 3, 2 }
				},
				this.Definition.LineIndex, GetNeigbourIndices(), modelEnd);
		}

		/// <summary>
		/// Returns a new list each time, and an empty one when the definition has no neighbour
		/// indices.
		/// </summary>
		private List<int> GetNeigbourIndices()
		{
			var returnList = new List<int>();
			returnList.AddRange(this.Definition.NeighbourIndices ?? Enumerable.Empty<int>());
			return returnList;
		}

		public List<List<Polygon3D>> GetResultPolies()
		{
			var resultPolies = new List<List<Polygon3D>>();
			
			foreach (var modelPart in this._parts)
			{
				resultPolies.Add(modelPart.GetResultPolies().ToList());
			}
			
			return resultPolies;
		}

        /// <summary>
        /// Requires at least one part, which a degenerate plane never gets.
        /// </summary>
        public (PointD, PointD) GetTopmostPt() => this._parts.FirstOrDefault().TopPts;

		/// <summary>
		/// Lazily yields one wall per polygon edge, joining the edge to the same plan points at
		/// height endZ; the vertices are (start at endZ, start, end at endZ, end) and the triangles
		/// are (2,0,3) and (1,3,0).
		/// </summary>
		public IEnumerable<SlopeWallShape> GetBoundingWalls(PointD offset, double endZ)
		{
			foreach (var modelPart in this._parts)
			{
				foreach (var poly in modelPart.GetResultPolies())
				{
					foreach (var polyLine in poly.ConstructPolyLines())
					{
						var dcOnPlatform = new Point3D(polyLine.StartPoint.ToPointD(), endZ).Convert(offset);
						var pt1 = polyLine.StartPoint.Convert(offset);
						var dcnextOnPlatform = new Point3D(polyLine.EndPoint.ToPointD(), endZ).Convert(offset);
						var pt2 = polyLine.EndPoint.Convert(offset);
						var mesh = new TriangleMesh(4, 6)
						{
							Vertices = new List<Vector3F>
							{
								dcOnPlatform, pt1, dcnextOnPlatform, pt2
							},
							Indices = new List<int> { 2, 0, 3, 1, 3, 0 }
						};
                        yield return new SlopeWallShape(mesh, Definition.LineIndex, GetNeigbourIndices(), modelPart);
					}
				}
			}
		}

		/// <summary>
		/// Return if should continue for next G3D object.
		/// </summary>
		public bool ShouldContinue => this.BottomLines.Any();

		public int Depth => this._parts.Count;

		/// <summary>
		/// Stretches still open for growth; ShouldContinue is true while any remain.
		/// </summary>
		private List<LineD> BottomLines { get; set; }

		/// <summary>
		/// The first edge joins the start positions of the first and last ray groups and the second
		/// edge joins their end positions; a slanted ray at either end replaces that end's pair of
		/// points.
		/// </summary>
		private Tuple<Line3D, Line3D> GeneratePlane()
		{
			var ptStart = Definition.AlLRayGeometryGroups.StartPosition(0);
			var ptEnd = Definition.AlLRayGeometryGroups.EndPosition(0);

            if (Definition.AlLRayGeometryGroups.StartSlantedGeomRay != null)
            {
                ptStart = Definition.AlLRayGeometryGroups.StartPositionStartSlantedVector();
                ptEnd = Definition.AlLRayGeometryGroups.EndPositionStartSlantedVector();
            }

            var ptStartDc = Definition.AlLRayGeometryGroups.StartPosition(Definition.AlLRayGeometryGroups.RayGeomObjects.Count - 1);
            var ptEndDc = Definition.AlLRayGeometryGroups.EndPosition(Definition.AlLRayGeometryGroups.RayGeomObjects.Count - 1);

            if (Definition.AlLRayGeometryGroups.EndSlantedGeomRay != null)
            {
				ptStartDc = Definition.AlLRayGeometryGroups.StartPositionEndSlantedVector();
				ptEndDc = Definition.AlLRayGeometryGroups.EndPositionEndSlantedVector();
            }

            return new Tuple<Line3D, Line3D>(new Line3D(ptStart, ptStartDc), new Line3D(ptEnd, ptEndDc));
		}

		private void OnBottomLineUpdate(LineD removed)
		{
			const double minLengthToInclude = 50;
			const double positionTolerance = 1e-10;
			// Iterates over a snapshot because lines are removed and added below; pieces added
			// here are not re-examined in the same call.
			foreach (var line in new List<LineD>(BottomLines))
			{
				// Positions are parameters along the line, 0 at its start and 1 at its end; they
				// are put in order below, with the removed points swapped to match.
				var removedStartPos = line.MapPointToLinePos(removed.StartPoint);
				var removedEndPos = line.MapPointToLinePos(removed.EndPoint);
				var reverseOrder = removedEndPos < removedStartPos;
				var removedStartPoint = reverseOrder ? removed.EndPoint : removed.StartPoint;
				var removedEndPoint = reverseOrder ? removed.StartPoint : removed.EndPoint;
				// removed part lies wholly before the start or wholly after the end
				if ((removedStartPos <= positionTolerance && removedEndPos <= positionTolerance) ||
					(removedStartPos >= 1 - positionTolerance && removedEndPos >= 1 - positionTolerance))
					continue;
				var start = removedStartPos;
				removedStartPos = reverseOrder ? removedEndPos : start;
				removedEndPos = reverseOrder ? start : removedEndPos;
				// remove whole thing
				BottomLines.Remove(line);
				if (removedStartPos <= positionTolerance && removedEndPos >= 1 - positionTolerance) continue;
				// remove part
				// []------x------
				if (removedStartPos <= positionTolerance)
				{
					var updateSegment = new LineD(removedEndPoint, line.EndPoint);
					if (updateSegment.Length > minLengthToInclude)
						BottomLines.Add(updateSegment);
				} 
				//------------[x]
				else if (removedEndPos >= 1 - positionTolerance)
				{
					var updateSegment = new LineD(line.StartPoint, removedStartPoint);
					if (updateSegment.Length > minLengthToInclude)
						BottomLines.Add(updateSegment);
				}
				//---[x--x]--
				else
				{
					BottomLines.Remove(line);
					// E.g. a line of length 200 with the removed part at 0.4–0.6 leaves two pieces
					// of 80, and both are kept; at 0.1–0.9 each piece is 20 and both are dropped.
					var updateSegment = new LineD(line.StartPoint, removedStartPoint);
					if (updateSegment.Length > minLengthToInclude)
						BottomLines.Add(updateSegment);
					updateSegment = new LineD(removedEndPoint, line.EndPoint);
					if (updateSegment.Length > minLengthToInclude)
						BottomLines.Add(updateSegment);
				}
			}
		}
	}
}
