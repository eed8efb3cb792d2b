using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Verifiers {
	public partial class SurveyPointContainmentVerification {
		private partial class Calculation {
			/// <summary>
			/// Splits a snap-rounded platform outline into its parts inside and outside the survey
			/// point boundary. With no boundary yet the whole platform counts as inside; an outline
			/// of fewer than three points has no parts.
			/// </summary>
			private static PlatformContainment Handle(PolygonD platform, PolyHoles bounds) {
				if (platform == null || platform.PCount < 3)
					return new PlatformContainment(new List<PolyHoles>(), new List<PolyHoles>());
				var shape = new PolyHoles(platform.ReturnCounterClockWise());
				if (bounds == null)
					return new PlatformContainment(new List<PolyHoles> { shape }, new List<PolyHoles>());
				// The native boolean operations run one at a time.
				lock (_lock) {
					return new PlatformContainment(
						CGAPIInteropWrapper.PolygonBoolean(shape, bounds, PolyOp.Intersection),
						CGAPIInteropWrapper.PolygonBoolean(shape, bounds, PolyOp.Difference));
				}
			}
		}
	}
}
