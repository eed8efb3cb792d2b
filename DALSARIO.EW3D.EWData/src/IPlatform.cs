/*
 * Platform contract: a name, 3D outline points, a plane, a type and a pavement-offset variant,
 * plus the members of IGetZer and IPolyBound.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWData {
	public interface IPlatform : IGetZer, IPolyBound {
		string Name { get; set; }
		string GetName();
		List<Point3D> PtList { get; set; }
		Plane3D GetPlan();
		IPlatform PavementOffsetPlatform();
		PlatformType PlatformType { get; }
		bool GenerateExtras { get; }
		string XProp { get; }
	}
}
