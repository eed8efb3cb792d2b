/*
 * Generates slopes for every platform on a terrain in one batch, then snaps and rounds the result.
 * When TranslateToCenter is set, Generate first moves all input geometry so the terrain bounds
 * centroid sits at the origin. It then runs AutoslopeComputation and moves the computed
 * subplatforms and the inputs back by the same offset. Next it re-keys the subplatforms by
 * platform index and hands them, with the valley points, to PlatformSubPlatformRounding.
 * TranslateOption changes the option's geometry in place, so each shift must be matched by the
 * opposite shift. With no platforms, rounding still runs, on empty collections.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.Geometry;
using DALSARIO.Utilities.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Slope {
	public class BatchSlope {
		public BatchSlopeResult Result { get; private set; }

		private readonly BatchSlopeOption option;

		public BatchSlope(BatchSlopeOption option) {
			this.option = option;
		}

		/// <summary>
		/// Shifts the option's geometry in place by offset: the terrain bounds, every boundary,
		/// every platform, every subplatform in EffectivePlatform, and the terrain mesh.
		/// </summary>
		private void TranslateOption(PointD offset) {
			option.Terrain.Bounds.Move(offset);
			for (var i = 0; i < (option.Boundaries).Count; i++) {
				(option.Boundaries)[i].Move(offset);
			}
			
			for (var i = 0; i < (option.Platforms).Count; i++) {
				option.Platforms[i].Move((Point3D)offset);
			}

			foreach (var key in option.EffectivePlatform.Keys) {
				var collection = option.EffectivePlatform[key];
				for (var i = 0; i < collection.Count; i++) {
					collection[i].Move((Point3D)offset);
				}
			}

			option.Terrain.Mesh.Move((Point3D)offset);
		}

		/// <summary>
		/// The computed subplatforms come out in the shifted frame, so moving each one by offset
		/// puts it back into the caller's coordinates.
		/// </summary>
		private void Move(Dictionary<Platform, List<SubPlatform2>> results, PointD offset) {
			foreach (var result in results) {
				for (var i = 0; i < result.Value.Count; i++) {
					result.Value[i].Move((Point3D)offset);
				}
			}
		}

		public void Generate() {
			BiDictionary<int, Platform> platformIndex;
			Dictionary<int, List<SubPlatform2>> dictionary;
			List<List<PointD>> valleyPointList;
			if (option.Platforms.Any()) {
				// For example, a centroid of (500, 300) moves the geometry by (-500, -300) before
				// computing and by (500, 300) afterwards; otherwise both shifts use a
				// default-constructed PointD.
				var startPoint = option.TranslateToCenter ? option.Terrain.Bounds.Centroid : new PointD();

				TranslateOption(-startPoint);

				// Perform Autoslope with Platform and Effective Platform
				var Alloperation = new AutoslopeComputation(option.Terrain.Bounds, option.Platforms,
					option.Boundaries, option.Terrain.Mesh.Coordinates, option.Terrain.Mesh,
					option.EffectivePlatform, option.RayInterval, option.MaxRayNumber,false) {
					CentralizeJointInSlopes = option.CentralizeJointInSlopes, MaxSlopeLength = option.MaxSlopeLength,
					SnapToPlatformAngleR = XMath.Deg2Rad(option.SlopeSnapAngle)
				};
				var result = Alloperation.GenerateSubPlatform();
			
				// Results are shifted back along with the inputs, so the subplatforms and the
				// restored option share one coordinate frame before rounding.
				Move(result, startPoint);
				TranslateOption(startPoint);
				//SubPlatform Result
				platformIndex = ConstructBiDictionary(option.Platforms);
				// GetBySecond maps each Platform key to its position in option.Platforms, so the
				// keys must be the same instances held in that list.
				dictionary = result.ToDictionary(k => platformIndex.GetBySecond(k.Key), v => v.Value);

				//VallyLine
				valleyPointList = Alloperation.VallyPoint;
			} else {
				platformIndex = new BiDictionary<int, Platform>();
				dictionary = new Dictionary<int, List<SubPlatform2>>();
				valleyPointList = new List<List<PointD>>();
			}

			//Perform Rounding
			var rounding = new PlatformSubPlatformRounding(platformIndex, dictionary, option.Boundaries,
				valleyPointList, option.Tolerance);
			var finishPlatform = rounding.ComplateTheRounding();
			CheckForSelfIntersect(finishPlatform);
			Result = new BatchSlopeResult(option) {
				ValleyLines = rounding.SnappedVallyLines, PlatformWithSubplatforms = finishPlatform,
				Boundaries = rounding.SnappedBoundaries, Platforms = rounding.SnapRoundedPlatforms
			};
		}

		/// <summary>
		/// Pairs each platform with its list position, so lookups can run from index to platform or
		/// from platform to index.
		/// </summary>
		private static BiDictionary<int, Platform> ConstructBiDictionary(List<Platform> platforms) {
			var platformIndex = new BiDictionary<int, Platform>();
			for (var i = 0; i < platforms.Count; i++) {
				platformIndex.Add(i, platforms[i]);
			}

			return platformIndex;
		}
		
		private static void CheckForSelfIntersect(Dictionary<Platform, List<SubPlatform2>> snapRoundedPlatforms) {
			foreach (var platform in snapRoundedPlatforms) {
				var subPlatforms = platform.Value;
				for (var j = 0; j < subPlatforms.Count; j++) {
					subPlatforms[j].PolyBound().IsSelfIntersect();
				}
			}
		}
	}
}
