/*
 * Drapes survey points over platform footprints to get terrain triangles per platform, then
 * computes cut and fill for each. Generate must run before ComputePlatformMesh, which only walks
 * TerrainMesh3D and returns an empty dictionary if that was never filled. Generate sends all
 * footprints to the native overlay in one call and splits the flat result back by platform. Each
 * platform's triangles are lowered by its offset before they are stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.Geometry;
using System.Diagnostics;

namespace DALSARIO.EW3D.EWEngine.Controller
{
	public class TINTerrainPlatformGeneration<T> : ITerrainPlatformGeneration<T> where T:IPlatform
	{
		public List<Point3D> SurveyorPoints { get; set; }
		/// <summary>
		/// platform list as a dictionary, key: platform class, values: platform polygons
		/// </summary>
		public Dictionary<T, IEnumerable<Polygon3D>> PlatformList { get; set; }
		public int MaxSurveyorPoints { get; set; }
		/// <summary>
		/// Uses integer arithmetic throughout, so 1500 points with a limit of 1000 give
		/// 500*100/1500 = 33 rather than 33.33; 0 when the cloud already fits.
		/// </summary>
		public double RemovePercentage()
		{
			return SurveyorPoints.Count <= MaxSurveyorPoints ? 0 : (SurveyorPoints.Count - MaxSurveyorPoints)*100/SurveyorPoints.Count;
		}
		/// <summary>
		/// Square cell side so that MaxSurveyorPoints cells cover the XY bounding box; throws on an
		/// empty point list.
		/// </summary>
		public double GridSize()
		{
			var xMin = SurveyorPoints.Min(sp => sp.X);
			var yMin = SurveyorPoints.Min(sp => sp.Y);
			var xMax = SurveyorPoints.Max(sp => sp.X);
			var yMax = SurveyorPoints.Max(sp => sp.Y);
			return System.Math.Sqrt(((xMax - xMin) * (yMax - yMin)) / MaxSurveyorPoints); ;
		}
		public Dictionary<T, List<Polygon3D>> TerrainMesh3D { get; private set; }

		/// <summary>
		/// key: platform class, value: offset value
		/// </summary>
		public Dictionary<T, double> PlatformWithOffset { get; private set; }

		/// <summary>
		/// Every platform gets a zero offset, so its terrain triangles keep their original heights.
		/// </summary>
		public TINTerrainPlatformGeneration(List<Point3D> surveyorPoints, Dictionary<T, IEnumerable<Polygon3D>> platformList)
			: this(surveyorPoints, platformList, platformList.ToDictionary(pls => pls.Key, pls => 0.0))
		{

		}

		public TINTerrainPlatformGeneration(List<Point3D> surveyorPoints,
			Dictionary<T, IEnumerable<Polygon3D>> platformList, Dictionary<T, double> platformWithOffset)
		{
			PlatformWithOffset = platformWithOffset;
			SurveyorPoints = surveyorPoints;
			PlatformList = platformList;
			TerrainMesh3D = new Dictionary<T, List<Polygon3D>>();
			// Default limit that drives GridSize and RemovePercentage until a caller changes it.
			MaxSurveyorPoints = 1000;
		}
		public Dictionary<T, CondensedMeshWithPlatForm> ComputePlatformMesh()
		{
			var watchAll = new Stopwatch();
			watchAll.Start();
			var ret = new Dictionary<T, CondensedMeshWithPlatForm>();
			foreach (var dc in TerrainMesh3D)
			{
				// Each platform's terrain triangles are measured against the plane of its
				// pavement-offset platform.
				var meshPlatform = Meshing(dc.Value, dc.Key.PavementOffsetPlatform().GetPlan());
				ret.Add(dc.Key, meshPlatform);
			}
			watchAll.Stop();
			return ret;
		}
		private static CondensedMeshWithPlatForm Meshing(List<Polygon3D> terrainPoly, Plane3D platformPlan)
		{
			var preCompute = new CutFillCompute(platformPlan, terrainPoly);
			return preCompute.Compute();
		}
		/// <summary>
		/// Keys, counts and points are read from the same unmodified dictionary, so they share one
		/// order, and the overlay returns one triangle set per input polygon in that order. For
		/// platform A with 2 polygons and B with 1, sets 0 and 1 go to A and set 2 to B.
		/// Dictionary.Add throws if this runs twice on one instance.
		/// </summary>
		private void GenerateBatch()
		{
			var platformKeys = PlatformList.Keys.ToList();
			var platformPolyCounts = PlatformList.Values.Select(v => v.Count()).ToList();
			var platformPts = PlatformList.Values.SelectMany(val => val.Select(pg => pg.PtList.Select(pt => (PointD)pt).ToList())).ToList();
			var triangles = CGAPIInteropWrapper.OverlayCompute(SurveyorPoints, platformPts, GridSize());
			var platformCounter = 0;
			for (var p = 0; p < platformKeys.Count; p++)
			{
				var prOffset = PlatformWithOffset[platformKeys[p]];
				var planeTriangles = new List<Polygon3D>();
				var countPgCount = platformPolyCounts[p];
				for (var counter = 0; counter < countPgCount; counter++)
				{
					foreach (var polyGon in triangles[platformCounter++])
					{
						// Subtracts the platform offset from every vertex height, so offset 0.5
						// turns z=10 into 9.5.
						var offsetPts = polyGon.PtList.Select(pt => new Point3D(pt.X, pt.Y, pt.Z - prOffset))
							.ToList();
						planeTriangles.Add(new Polygon3D(offsetPts));
					}
				}
				TerrainMesh3D.Add(platformKeys[p], planeTriangles);

			}
		}


		public void Generate()
		{
			GenerateBatch();
		}
		private void GenerateOneByOne()
		{

			foreach (var kvPair in PlatformList)
			{
				var cleanPolygon = CGAPIInteropWrapper.OverlayCompute(SurveyorPoints,
					kvPair.Value.Select(pg => pg.Select(pt => (PointD)pt).ToList()).ToList(), RemovePercentage());
				TerrainMesh3D.Add(kvPair.Key, cleanPolygon.SelectMany(pg => pg).ToList());

			}
		}


	}
}
