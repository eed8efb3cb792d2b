using System;
using System.Collections.Generic;
using DALSARIO.EW3D.EWData;
using System.Linq;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using Point3D = DALSARIO.Geometry.Point3D;

namespace DALSARIO.EW3D.EWEngine.Calc
{
	/// <summary>
	/// Two-pass balancing: a first cut/fill fixes the heights of non-fixed platforms, and a second
	/// cut/fill object is returned for the adjusted zone.
	/// </summary>
	public class AutoBalancing
	{
		public AutoBalancing(
			Zone zone,
			ZoneCutFill.CalculationMethod calculationMethod,
			bool autoSlopeEnable,
			InterpolationParams interpolationtech)
		{
			MaxSurveyPoints = 1000;
			Zone = zone;
			CalcMethod = calculationMethod;
			EnableAutoSlope = autoSlopeEnable;
			InterpolationTech = interpolationtech;
		}


		public Zone Zone { get; private set; }
		public int MaxSurveyPoints { get; set; }
		public ZoneCutFill.CalculationMethod CalcMethod { get; set; }
		public bool EnableAutoSlope { get; set; }
		public InterpolationParams InterpolationTech { get; set; }
		public DrainType BermDrainType { get; set; }
		public bool UseArrangementBasedCutFill { set; get; }
		public IMeshMethod MeshMethod { get; set; }

		/// <summary>
		/// Optional terrain mesh. If set, terrain mesh will override base surface.
		/// </summary>
		public DALSARIO.CGAPINet.ElementCoordinate3D TerrainMesh { set; get; }

		/// <summary>
		/// Moves every non-fixed platform in the group by one height so that fill minus cut meets
		/// the target: down for too much fill, up for too much cut. For example, fill 1200, cut 800
		/// and target 100 give a rest of 300, and over 150 of free area each platform sinks by 2.
		/// A group without free area, all of its platforms fixed or none at all, has nothing to
		/// move and is left as it is.
		/// </summary>
		private static void ChangePlatformHeight(CutFillResult cutFillResult, List<Platform> platformsInBoundary,
			double preDeterminedQuantity)
		{
			var platformWithNoElevation = platformsInBoundary
				.Where(pl => !pl.FixHeight).ToList();
			// Volumes are summed as decimal to keep rounding stable across many platforms.
			var totalFill = cutFillResult.PlatformResult
				.Where(plR => platformsInBoundary.Contains(plR.Key))
				.Sum(mshPlatform => (decimal)mshPlatform.Value.CutFillVolume[PlatFormCondition.FillType]);
			var totalCut = cutFillResult.PlatformResult
			.Where(plR => platformsInBoundary.Contains(plR.Key))
				.Sum(mshPlatform => (decimal)mshPlatform.Value.CutFillVolume[PlatFormCondition.CutType]);
			var restQuantity = totalFill - totalCut - (decimal)preDeterminedQuantity;

			//Record the height of the platforms.
			var platformArea = platformWithNoElevation.Sum(pl => (decimal)pl.PlatformArea);
			if (platformArea == 0)
			{
				return;
			}

			decimal determinedHeight = -restQuantity / platformArea;
			foreach (Platform platform in platformWithNoElevation)
			{
				var newPtList =
					platform.PtList.Select(pt => new Point3D(pt.X, pt.Y, pt.Z + (double)determinedHeight)).ToList();
				// PtList is replaced, not edited in place, so the change is visible to the Zone
				// that the second pass reads.
				platform.PtList = newPtList;
			}
		}

		/// <summary>
		/// Constructs cutfill object and flatten platform with pre determined quantities.
		/// If predetermined quantities are present, it will disable auto balancing
		/// </summary>
		/// <returns></returns>
		public ZoneCutFill ConstructCutFillObject(params double[] preDetermineQuantities)
		{
			return ConstructCutFillObject(preDetermineQuantities.ToList());
		}

		/// <summary>
		/// Constructs cutfill object and flatten platform with pre determined quantities.
		/// If predetermined quantities are present, it will disable auto balancing
		/// </summary>
		/// <returns></returns>
		public ZoneCutFill ConstructCutFillObject(List<double> preDeterminedQuantity)
		{
			// Auto slope stays off in the first pass so the measured volumes come from flat
			// platforms only.
			var firstCutFillObject = new ZoneCutFill(Zone);
			firstCutFillObject.CutFillMethod = CalcMethod;
			firstCutFillObject.InterpolateTech = InterpolationTech;
			firstCutFillObject.MeshMethod = MeshMethod;
			firstCutFillObject.MaxSurveyorPoint = MaxSurveyPoints;
			firstCutFillObject.EnableAutoSlope = false;
			firstCutFillObject.TerrainMesh = TerrainMesh;
			firstCutFillObject.BermDrainType = BermDrainType;
			firstCutFillObject.UseArrangementBasedCutFill = UseArrangementBasedCutFill;
			firstCutFillObject.Generate();
			var pldata = new GroupPlatformByZone<Platform>(Zone.Platforms, Zone.Boundaries);
			var grouped = pldata.ComputeGroup();
			foreach (var pairs in grouped)
			{
				// Negative keys mark platforms outside every boundary; they have no target
				// quantity and keep their height.
				if (pairs.Key < 0)
				{
					continue;
				}

				// preDeterminedQuantity is indexed by boundary group; a group without an entry is
				// balanced to zero, fill equal to cut.
				ChangePlatformHeight(firstCutFillObject.CutFillRes, pairs.Value, preDeterminedQuantity.ElementAtOrDefault(pairs.Key));
			}
			var secondCutFillObject = new ZoneCutFill(Zone);
			secondCutFillObject.EnableAutoSlope = EnableAutoSlope;

			secondCutFillObject.CutFillMethod = CalcMethod;
			secondCutFillObject.InterpolateTech = InterpolationTech;

			secondCutFillObject.MeshMethod = MeshMethod;
			secondCutFillObject.TerrainMesh = TerrainMesh;
			secondCutFillObject.MaxSurveyorPoint = MaxSurveyPoints;
			secondCutFillObject.BermDrainType = BermDrainType;
			secondCutFillObject.UseArrangementBasedCutFill = UseArrangementBasedCutFill;
			// The second object is returned without Generate being called; the caller runs it.
			return secondCutFillObject;
		}
	}
}
