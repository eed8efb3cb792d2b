/*
 * Plain data records for retaining-wall processing. NodeData tags an arbitrary payload with a kind
 * and a taken flag, and caches the 2D length of its edge each time the edge is set. MarkWall and
 * SlopeData each wrap a single edge.
 */
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWReport.RetainingWall
{
	public class NodeData
	{
		public enum DataType
		{
			Platform = 0,
			SubPlatform,
			Boundary,
		}

		private Line3D? edge;

		public NodeData(DataType type, object data)
		{
			Type = type;
			Data = data;
		}

		public bool Taken { get; set; } = false;

		public DataType Type { get; private set; }
		public object Data { get; private set; }
		public int InputPlatformReferenceIndex { get; set; }
		public Line3D? Edge
		{
			get => edge;
			set
			{
				edge = value;
				// Clearing the edge sets Length2D to NaN rather than 0; otherwise the edge is cast
				// to LineD and that line's length is stored.
				Length2D = value == null ? double.NaN : ((LineD)edge.Value).Length;
			}
		}
		public double Length2D { get; private set; }
	}

	public class MarkWall
	{
		public MarkWall(LineD edge) { Edge = edge; }
		public LineD Edge { get; private set; }
		public EWData.Direction? SlopeDirection { get; set; }
		public int InputPlatformReferenceIndex { get; set; }
	}

	class SlopeData
	{
		public SlopeData(Line3D platformEdge) { PlatformEdge = platformEdge; }

		public Line3D PlatformEdge { get; private set; }
	}
}
