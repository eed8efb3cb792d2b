/*
 * Exposes per-edge slope limits and cut/fill ratios keyed by 2D edge, and maps a 2D edge to its 3D
 * line.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWData {
	public interface IEffectivePlatform {
		Dictionary<DALSARIO.Geometry.LineD, AutoSlopeLimitingInfo> EdgeSlopeDesign { get; }
		Dictionary<DALSARIO.Geometry.LineD, CutFillRatio> CutFillRatioDic { get; }
		Line3D GetLine(LineD l1);
	}
}
