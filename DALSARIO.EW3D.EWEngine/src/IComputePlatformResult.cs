/*
 * Turns platforms, or their sub-platforms, into terrain meshes paired with cut/fill results. Both
 * classes first group the items by zone boundary and look up each item's vertical offset by its
 * group index in the offset list. They then pass the scattered survey points, polygons and offsets
 * to a terrain generator chosen by the calculation method: TerrainPlatformGeneration for the
 * normal mesh method, TINTerrainPlatformGeneration for any other. Each class calls Generate on the
 * generator before reading its meshes. The platform class takes finished meshes from the
 * generator, while the sub-platform class runs its own cut/fill computation on each mesh.
 */
using DALSARIO.Utilities.Interface;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Utilities;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.EW3D.EWEngine.Calc;
using Point3D = DALSARIO.Geometry.Point3D;

namespace DALSARIO.EW3D.EWEngine
{
	internal class ComputePlatformResult : IComputePlatformResult<Platform>
	{
		/// <summary>
		/// Extended constructor by giving polygons to construct a mesh
		/// </summary>
		/// <param name="scatteredPts">scattered points, must not be null</param>
		/// <param name="platformPolies">Platforms to compute. NOTE: The z elevation will not be considered!</param>
		/// <param name="calMethod"></param>
		/// <param name="interpolationtech"></param>
		/// <param name="zoneBoundaries">Zone boundaries</param>
		/// <param name="zoneOffset">Depending on the order of Zone boundaries, provides platform's z elevation offset</param>
		public ComputePlatformResult(
			List<Point3D> scatteredPts,
			Dictionary<Platform, IEnumerable<Polygon3D>> platformPolies,
			ZoneCutFill.CalculationMethod calMethod,
			InterpolationParams interpolationtech,
			int maxSurveyorPoints,
			IMeshMethod meshMethod,
			List<PolygonD> zoneBoundaries,
			List<double> zoneOffset)
		{
			// The constructor only stores its arguments; grouping and mesh generation wait until
			// Compute is called.
			MaxSurveyorPoints = maxSurveyorPoints;
			ZoneBoundary = zoneBoundaries;
			ZoneOffset = zoneOffset;
			MeshMethod = meshMethod;
			ScatteredPoints = scatteredPts;
			PlatformRemainingPoly = platformPolies;
			CalcMethod = calMethod;
			InterpolationTech = interpolationtech;
		}

		/// <summary>
		/// the calculation method
		/// </summary>
		public ZoneCutFill.CalculationMethod CalcMethod { get; private set; }

		public InterpolationParams InterpolationTech { get; private set; }

		/// <summary>
		/// Scattered points
		/// </summary>
		public List<Point3D> ScatteredPoints { get; private set; }

		/// <summary>
		/// Mesh remaining polygon
		/// </summary>
		public Dictionary<Platform, IEnumerable<Polygon3D>> PlatformRemainingPoly { get; private set; }

		public IMeshMethod MeshMethod { get; private set; }

		/// <summary>
		/// Zone boundaries (sorted by area descending)
		/// <remarks>-1 => not in any zone</remarks>
		/// </summary>
		public List<PolygonD> ZoneBoundary { get; private set; }


		/// <summary>
		/// Offset value for each zone boundary (sorted by area descending order)
		/// </summary>
		public List<double> ZoneOffset { get; private set; }

		public int MaxSurveyorPoints { get; set; }


		/// <summary>
		/// Only NormalMeshMethod gets the mesh method and interpolation settings; every other
		/// calculation method takes the TIN generator, which gets only the survey-point limit.
		/// </summary>
		private Dictionary<Platform, CondensedMeshWithPlatForm> Compute(
			Dictionary<Platform, IEnumerable<Polygon3D>> platformPolies,
			Dictionary<Platform, double> zoffset)
		{
			ITerrainPlatformGeneration<Platform> platformTIN;

			if (CalcMethod == ZoneCutFill.CalculationMethod.NormalMeshMethod)
			{
				platformTIN = new TerrainPlatformGeneration<Platform>(ScatteredPoints, platformPolies, zoffset, MaxSurveyorPoints)
				{
					MeshMethod = MeshMethod,
					InterpolationTechnique = InterpolationTech
				};
			}
			else
			{
				platformTIN = new TINTerrainPlatformGeneration<Platform>(ScatteredPoints, platformPolies, zoffset)
				{ MaxSurveyorPoints = MaxSurveyorPoints };
			}

			// Generate is called before ComputePlatformMesh, the same order the sub-platform path
			// uses.
			platformTIN.Generate();
			return platformTIN.ComputePlatformMesh();
		}

		/// <summary>
		/// Group key -1 marks platforms outside every boundary and gets offset 0; any other key
		/// indexes zoneOffset, so with offsets [0.5, 1.2] a platform in group 1 gets 1.2.
		/// zoneOffset needs an entry for every group index, and a platform listed in two groups
		/// makes Add throw.
		/// </summary>
		private static Dictionary<Platform, double> ComputePlatformsWithOffset(
			Dictionary<int, List<Platform>> groupedPlatforms,
			List<double> zoneOffset)
		{
			var platformOffsetQuery = new Dictionary<Platform, double>();
			foreach (var kv in groupedPlatforms)
			{
				foreach (Platform platform in kv.Value)
				{
					platformOffsetQuery.Add(platform, kv.Key == -1 ? 0 : zoneOffset[kv.Key]);
				}
			}

			return platformOffsetQuery;
		}

		/// <summary>
		/// Only the keys of PlatformRemainingPoly are grouped; their polygons go to the generator
		/// unchanged, together with the computed offsets.
		/// </summary>
		public Dictionary<Platform, CondensedMeshWithPlatForm> Compute()
		{
			var pldata = new GroupPlatformByZone<Platform>(PlatformRemainingPoly.Keys.ToList(), ZoneBoundary);
			var grouped = pldata.ComputeGroup();
			var platformOffsetQuery = ComputePlatformsWithOffset(grouped, ZoneOffset);

			return Compute(PlatformRemainingPoly, platformOffsetQuery);
		}
	}

	internal class ComputeSubPlatformResult<T> : IComputePlatformResult<T> where T : ISubPlatform
	{
		public List<Point3D> ScatteredPoints { get; private set; }
		public Dictionary<Platform, List<T>> SubPlatforms { get; private set; }

		public InterpolationParams InterpolateTech { get; private set; }
		public List<PolygonD> ZoneBoundary { get; private set; }
		public List<double> Offset { get; private set; }
		public int MaxSurveyorPoint { get; private set; }
		public IMeshMethod MeshMethod { get; set; }
		public ZoneCutFill.CalculationMethod CalMethod { get; private set; }

		public ComputeSubPlatformResult(List<Point3D> scatteredPts, Dictionary<Platform, List<T>> subPlat,
			InterpolationParams interpolateTech, ZoneCutFill.CalculationMethod calculationMethod,
			List<PolygonD> polygons, List<double> offset, int maxSurveyorPoint)
		{
			CalMethod = calculationMethod;
			MaxSurveyorPoint = maxSurveyorPoint;
			ZoneBoundary = polygons;
			Offset = offset;
			ScatteredPoints = scatteredPts;
			SubPlatforms = subPlat;
			InterpolateTech = interpolateTech;
		}

		/// <summary>
		/// This follows the same key-to-offset rule as the platform class: -1 gives 0, and any
		/// other key indexes zoneOffset.
		/// </summary>
		private static Dictionary<T, double> ComputePlatformsWithOffset(
			Dictionary<int, List<T>> groupedPlatforms,
			List<double> zoneOffset)
		{
			var platformOffsetQuery = new Dictionary<T, double>();
			foreach (var kv in groupedPlatforms)
			{
				foreach (T platform in kv.Value)
				{
					platformOffsetQuery.Add(platform, kv.Key == -1 ? 0 : zoneOffset[kv.Key]);
				}
			}

			return platformOffsetQuery;
		}

		private ITerrainPlatformGeneration<T> ConstructTerrainPlatformGeneration(
			Dictionary<T, Polygon3D> platformPolies, Dictionary<T, double> zOffset)
		{
			ITerrainPlatformGeneration<T> platformTin;
			// Each sub-platform has a single polygon, which is wrapped in a one-element sequence
			// to fit the generators' per-key polygon list.
			var polyD = platformPolies.ToDictionary(d => d.Key, d => new[] { d.Value }.AsEnumerable());

			if (CalMethod == ZoneCutFill.CalculationMethod.NormalMeshMethod)
			{
				// This falls back to TriangularMeshMethod when no mesh method is set, and uses a
				// fixed scale factor of 0.5 on this path only.
				platformTin = new TerrainPlatformGeneration<T>(ScatteredPoints, polyD, zOffset, MaxSurveyorPoint)
				{
					MeshMethod = MeshMethod ?? new TriangularMeshMethod(),
					ScaleFactor = 0.5,
					InterpolationTechnique = InterpolateTech
				};
			}
			else
			{
				platformTin = new TINTerrainPlatformGeneration<T>(ScatteredPoints, polyD, zOffset)
				{ MaxSurveyorPoints = MaxSurveyorPoint };
			}


			platformTin.Generate();
			return platformTin;
		}

		public Dictionary<T, CondensedMeshWithPlatForm> Compute()
		{
			//Group polygons (Subplatform)
			var pldata = new GroupPlatformByZone<T>(SubPlatforms.Values.SelectMany(val => val).ToList(),
				ZoneBoundary);
			var grouped = pldata.ComputeGroup();


			var platformOffsetQuery = ComputePlatformsWithOffset(grouped, Offset);

			var allSubPlatform = SubPlatforms.Values.SelectMany(subpls =>
				subpls)
				.ToList();

			// Each sub-platform's own point list becomes its polygon; a sub-platform appearing
			// twice makes ToDictionary throw.
			var platformTin =
				ConstructTerrainPlatformGeneration(allSubPlatform.ToDictionary(subPl => subPl,
					subPl => new Polygon3D(subPl.PtList)), platformOffsetQuery);

			var meshResult = new Dictionary<T, CondensedMeshWithPlatForm>();
			foreach (var platForm in platformTin.TerrainMesh3D)
			{
				// Cut and fill come from the sub-platform's plan set against the terrain mesh
				// generated for it.
				var cutFill = new PolyHedronCompute.CutFillCompute(
					platForm.Key.GetPlan(),
					platForm.Value);
				CondensedMeshWithPlatForm res = cutFill.Compute();
				meshResult.Add(platForm.Key, res);
			}

			return meshResult;
		}
	}
}
