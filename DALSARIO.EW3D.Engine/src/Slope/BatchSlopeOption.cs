/*
 * Collects the inputs for batch slope generation into one settings object. FromProject reads the
 * named group's survey points, the project's terrain and slope parameters, and the snap-rounded
 * platforms, boundaries and effective platforms from the calculation. It filters out invalid
 * platforms before filling the properties. The platform list and the effective-platform keys must
 * stay aligned, because each key is an index into the compacted platform list.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Engine.Entities;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using ISlopeDrain = DALSARIO.EW3D.Data.Entities.ISlopeDrain;
using Platform = DALSARIO.EW3D.EWData.Platform;

namespace DALSARIO.EW3D.Engine.Slope {
	public class BatchSlopeOption {
		/// <summary>
		/// Drops invalid platforms and renumbers the effective-platform keys to match the compacted
		/// list. For example, if platform 1 of 0..2 is invalid, the entry for old index 2 becomes
		/// key 1.
		/// </summary>
		private static Tuple<List<Platform>, SortedDictionary<int, List<EffectivePlatform>>> CleanPlatform(List<Platform> platforms, SortedDictionary<int, List<EffectivePlatform>> effectivePlatform) {
			var cleanPlatform = new List<Platform>();
			var cleanEffectivePlatform = new SortedDictionary<int, List<EffectivePlatform>>();
			for (var i = 0; i < platforms.Count; i++) {
				// Skipping a platform also drops any effective platforms stored under its old
				// index.
				if (!platforms[i].IsValid) continue;
				cleanPlatform.Add(platforms[i]);
				if (effectivePlatform.ContainsKey(i)) {
					// The new key comes from the clean list's current count rather than from i, so
					// later entries shift down past each skipped platform. Platforms with no entry
					// get no key, so keys can have gaps.
					cleanEffectivePlatform.Add(cleanPlatform.Count - 1, effectivePlatform[i]);
				}
			}

			return new Tuple<List<Platform>, SortedDictionary<int, List<EffectivePlatform>>>(cleanPlatform, cleanEffectivePlatform);
		}


		public static BatchSlopeOption FromProject(Kernel kernel, 
			SnapRoundDataCalc snapPlatformCal, string groupName, TerrainMesh terrain) {
			// This throws or fails if groupName is not present in the survey point set.
			var surveyPoints = snapPlatformCal.Proj.SurveyPoints[groupName].Select(p => p.Position).ToList();
			
			var parameter = snapPlatformCal.Proj.Parameters;

			var terParam = parameter.Terrain;
			var slopeParam = parameter.Slope;

			var ewprjParameter = snapPlatformCal.EWParam;

			// The calculation's value is read before the snap-rounded accessors below are called.
			snapPlatformCal.GetValue();
			var platform = snapPlatformCal.SnapRoundedPlatform();
			var boundaries = snapPlatformCal.SnapRoundedBoundary();
			var effectivePlatform = snapPlatformCal.SnapRoundedEffectivePlatform();

			// PlatformMap is keyed by position in the unfiltered platform list, which is what
			// CleanPlatform expects.
			var cleanResult = CleanPlatform(platform, effectivePlatform.PlatformMap);

			var slopeGeneration = snapPlatformCal.Proj.Parameters.Slope;
			

			// Tolerance is one fifth of the input tolerance, capped at 1: an input of 2 gives 0.4,
			// while 10 gives 2 and is capped to 1. InterpolationTechnique is an empty string for
			// TIN meshing and the legacy technique string for other meshing methods.
			return new BatchSlopeOption {
				TranslateToCenter = kernel.TranslateToCenter,
				Tolerance = Math.Min(1, ewprjParameter.Input.Tolerance / 5d),
				Platforms = cleanResult.Item1,
				EffectivePlatform = cleanResult.Item2,
				SurveyPoints = surveyPoints,
				Boundaries = boundaries,
				Terrain = terrain.GetValue(),
				UseLegacyVDrain = slopeGeneration.UseVDrainLegacy,
				SlopeSnapAngle = slopeGeneration.SlopeSnapAngle,
				CutMaxHeight = slopeGeneration.CutProperties.MaxHeight,
				FillMaxHeight = slopeGeneration.FillProperties.MaxHeight,
				SlopeInHeight = slopeGeneration.SlopeInProperties.MaxHeight,
				BermLength = slopeGeneration.BermLength,
				SlopeOutCutDrain = slopeGeneration.CutProperties.SlopeDrain,
				SlopeOutFillDrain = slopeGeneration.FillProperties.SlopeDrain,
				SlopeInDrain = slopeGeneration.SlopeInProperties.SlopeDrain,
				RayInterval = slopeGeneration.RayInterval,
				MaxRayNumber = slopeGeneration.MaxRayNumber,
				MaxSlopeLength = slopeGeneration.MaxSlopeLength,
				InterpolationTechnique = terParam.MeshingMethod == MeshingMethod.TIN
					? string.Empty
					: snapPlatformCal.Proj.Parameters.Terrain.InterpolationTechnique.GetLegacyString(),
				CentralizeJointInSlopes = slopeGeneration.CentralizeJointInSlopes
			};
		}

		/// <summary>
		/// When true, BatchSlope centres the geometry on the terrain centroid before computing.
		/// </summary>
		public bool TranslateToCenter { get; set; }
		public double Tolerance { get; set; }
		/// <summary>
		/// BatchSlope.Generate moves these platforms, the effective platforms, the boundaries and
		/// the terrain in place, then moves them back, so they are shared and mutated during a run.
		/// </summary>
		public List<Platform> Platforms { get; set; }
		public SortedDictionary<int, List<EffectivePlatform>> EffectivePlatform { get; set; }
		public bool CentralizeJointInSlopes { get; set; }
		public double CutMaxHeight { get; set; }
		public double FillMaxHeight { get; set; }
		public double SlopeInHeight { get; set; }
		public double BermLength { get; set; }
		public bool UseLegacyVDrain { get; set; }
		public ISlopeDrain SlopeOutCutDrain { get; set; }
		public ISlopeDrain SlopeOutFillDrain { get; set; }
		public ISlopeDrain SlopeInDrain { get; set; }
		/// <summary>
		/// FromProject never sets this, so it stays 0 unless assigned elsewhere.
		/// </summary>
		public double SmallSlope { get; set; }
		public double RayInterval { get; set; }
		public int MaxRayNumber { get; set; }
		public int MaxSlopeLength { get; set; }
		public string InterpolationTechnique { get; set; }
		public double SlopeSnapAngle { get; set; }
		public List<Point3D> SurveyPoints { get; set; }
		public List<PolygonD> Boundaries { get; set; }
		public Terrain Terrain { get; set; }

		/// <summary>
		/// FromProject fills this through an object initializer. Any property not assigned there
		/// keeps its default value.
		/// </summary>
		public BatchSlopeOption() {
		}
	}
}
