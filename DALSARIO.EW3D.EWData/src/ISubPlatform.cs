/*
 * Sub-platform contract adding a settable 3D platform edge, a cut/fill option, a cut or fill
 * condition and an in/out slope direction.
 */
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWData {
	public interface ISubPlatform : IPlatform, IGetZer, IPolyBound {
		DALSARIO.Geometry.Line3D PlatformEdge { get; set; }
		CutFillRatio CutFillOption { get; set; }
		PlatFormCondition PlatformCondition { get; }
		Direction SlopeOutOrIn { get; }
	}
}
