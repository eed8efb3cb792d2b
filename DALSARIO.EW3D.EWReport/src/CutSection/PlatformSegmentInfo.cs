/*
 * Describes one platform segment: its type, its platform and terrain end points, its platform data
 * and parent platform, and whether each end has a retaining wall.
 */
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWReport.CutSection;

public class PlatformSegmentInfo
{
	public SegmentType Type;

	public Point3D PlatformStart = Point3D.Empty;

	public Point3D PlatformEnd = Point3D.Empty;

	public Point3D TerrainStart = Point3D.Empty;

	public Point3D TerrainEnd = Point3D.Empty;

	public IPlatform? PlatformData;

	public IPlatform ParentPlatform;

    public bool StartHasRetainingWall;
    public bool EndHasRetainingWall;

    /// <summary>
    /// True only when platform and terrain heights differ at both ends. For example, start Z 10
    /// against 10 gives false whatever the end heights are.
    /// </summary>
    public bool ContainsPlatform
	{
		get
		{
			bool num = Epsilon.IsValueZero(PlatformStart.Z - TerrainStart.Z);
			bool num2 = Epsilon.IsValueZero(PlatformEnd.Z - TerrainEnd.Z);
			return !(num || num2);
		}
	}
}
