using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWData.Interface;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWEngine.Calc
{
	/// <summary>
	/// As Built result container
	/// </summary>
	public class AsBuilt : IMESSerialize
	{
		/// <summary>
		/// Values are single bits so they combine with | and clear with &amp; ~.
		/// </summary>
		[Flags]
		public enum Options
		{
			Bounded = 1 << 0,
			Unbounded = 1 << 1,
			GridMethod = 1 << 2
		}

		private AsBuiltConstructionComputation _volumeCompute;

		///<summary>Default constructor for serialization purposes</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Default constructor for serialization purposes")]
		public AsBuilt()
		{
			Volume = new AsBuiltConstructionComputation.Result();
			Grid = new List<AreaOglpl>();
		}

		/// <summary>
		/// Volume and Grid start empty so Serialize and SetSurface can run before any computation.
		/// </summary>
		public AsBuilt(
			ElementCoordinate3D comparisonSurface,
			ElementCoordinate3D baseSurface,
			List<AsBuiltConstructionComputation.BoundaryTopSoil> boundaryTopSoils)
		{
			ComparisonSurface = comparisonSurface;
			BaseSurface = baseSurface;

			if (Volume == null)
				Volume = new AsBuiltConstructionComputation.Result();
			if (Grid == null)
				Grid = new List<AreaOglpl>();
			_volumeCompute = new AsBuiltConstructionComputation(comparisonSurface, baseSurface, boundaryTopSoils);
		}


		///<summary> No longer used in MiTS 2</summary>
		[Obsolete("No longer used in MiTS 2")]
		public Options ComputeOptions { get; private set; }

		/// <summary>
		/// Final surface mesh after construction, must be same format as original surface mesh.
		/// </summary>
		public ElementCoordinate3D ComparisonSurface { get; private set; }

		/// <summary>
		/// <see cref="DALSARIO.CGAPINet.ElementCoordinate3D"/> base surface, must be same format as <see cref="AsBuilt.ComparisonSurface"/>
		/// </summary>
		public ElementCoordinate3D BaseSurface { get; private set; }

		/// <summary>
		/// Volume container that holds all volume result
		/// </summary>
		public AsBuiltConstructionComputation.Result Volume { get; private set; }

		/// <summary>
		/// Grid depth result.
		/// </summary>
		public List<AreaOglpl> Grid { get; private set; }


		/// <summary>
		/// Set new surface to compute. NOTE: Do not use this method after ComputeVolume.
		/// </summary>
		/// <param name="comparisonSurface">to compare</param>
		/// <param name="baseSurface">to compare</param>
		/// <exception cref="System.InvalidOperationException">if already computed (null check)</exception>
		public void SetSurface(ElementCoordinate3D comparisonSurface, ElementCoordinate3D baseSurface,
			List<AsBuiltConstructionComputation.BoundaryTopSoil> boundaryTopSoils)
		{
			// Throws unless the new surfaces match the ones the current computation holds:
			// the new comparison surface against its comparison mesh and the new base surface
			// against its base mesh.
			if (Volume == null ||
				Grid == null ||
				(_volumeCompute != null &&
					(!_volumeCompute.ComparisonSurfaceMesh.Equals(comparisonSurface) ||
						!_volumeCompute.BaseSurfaceMesh.Equals(baseSurface))))
			{
				throw new InvalidOperationException("Create another AsBuilt instance for different surface");
			}

			ComparisonSurface = comparisonSurface;
			BaseSurface = baseSurface;
			// The computation is rebuilt so the new boundary top soils take effect even when the
			// surfaces are unchanged.
			_volumeCompute = new AsBuiltConstructionComputation(comparisonSurface, baseSurface, boundaryTopSoils);
		}

		/// <summary>
		/// Compute <see cref="AsBuilt.Volume"/> of bounded and unbounded given <see cref="AsBuilt.ComparisonSurface"/>
		/// and <see cref="AsBuilt.BaseSurface"/>
		/// </summary>
		public void ComputeVolume()
		{
			// Only the unbounded result is produced here, so the Bounded flag is cleared and
			// Unbounded set.
			ComputeOptions &= ~Options.Bounded;
			ComputeOptions |= Options.Unbounded;
			Volume = _volumeCompute.Compute();
		}

		/// <summary>
		/// Compute grid volume, the <see cref="AreaOglpl"/> list will be manipulated within method.
		/// </summary>
		/// <param name="areaElements">Platform or Zone list to bound</param>
		public void ComputeGrid<T>(List<T> areaElements) where T : IAreaElement
		{
			// An empty list returns early and keeps the previous Grid and options.
			if (areaElements.Count == 0)
				return;
			ComputeOptions |= Options.GridMethod;
			// Each call replaces the grid; results from earlier calls are dropped.
			Grid.Clear();
			var comparisonZFinder = new ElementCoordZValueFinder(ComparisonSurface);
			var baseZFinder = new ElementCoordZValueFinder(BaseSurface);

			foreach (IAreaElement element in areaElements)
			{
				var area = new AreaOglpl();
				area.AreaMark = element.Mark;
				foreach (PointD pt in element.Bound.PointList)
				{
					// Both surfaces are sampled at the same plan point, so each PointOglpl pairs
					// base and comparison heights for one corner.
					var comparesZ = comparisonZFinder.FindZ(pt);
					var baseZ = baseZFinder.FindZ(pt);
					area.Add(new PointOglpl(pt.X, pt.Y, baseZ, comparesZ));
				}

				Grid.Add(area);
			}
		}

		public void Serialize(BinaryWriter writer)
		{
			// Writes format version 3; Deserialize still reads versions 1 and 2.
			writer.Write(3);
			Volume.Serialize(writer);
			Grid.SerializeWithTypes(writer);
		}

		public void Deserialize(BinaryReader reader)
		{
			// Version 1 holds raw polyhedra that are wrapped into results, version 2 holds results
			// with a separate unbounded and bounded part, and any other value is read as the
			// current layout.
			int version = reader.ReadInt32();
			if (version == 1)
			{
				var fillCut = new AsBuiltResultNative(reader.DeserializeListWithTypes<PolyHedron>());
				var bounded = SerializeHelper.DeserializeWithTypes2<PolygonD, PolyHedron>(reader).ToDictionary(bVol => bVol.Key,
					bVol => { return new AsBuiltResultNative(bVol.Value); });
				Volume = new AsBuiltConstructionComputation.Result(fillCut, bounded);
				Grid = reader.DeserializeListWithTypes<AreaOglpl>();
				// Version 1 ends here, so the current-layout read below is never reached for it.
				return;
			}
			else if (version == 2)
			{
				var fillCut = new AsBuiltResultNative();
				fillCut.Deserialize(reader);
				var bounded = SerializeHelper.DeserializeWithTypes<PolygonD, AsBuiltResultNative>(reader);
				Volume = new AsBuiltConstructionComputation.Result(fillCut, bounded);
				Grid = reader.DeserializeListWithTypes<AreaOglpl>();
				PostDeserialize();
				// Version 2 ends here as well, so the current-layout read below is never reached for it.
				return;
			}

			Volume.Deserialize(reader);
			Grid = reader.DeserializeListWithTypes<AreaOglpl>();
		}


		private void PostDeserialize()
		{
			// The options are not stored in the stream, so they are inferred from whether a grid
			// was saved.
			if (Grid.Count != 0)
			{
				//Grid was computed before, so compute options with grid method must be enabled.
				ComputeOptions |= Options.GridMethod;
			}
		}
	}
}
