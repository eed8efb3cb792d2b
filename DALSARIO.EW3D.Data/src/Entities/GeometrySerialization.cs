/*
 * Writes and reads 2D and 3D points, segments and polygons as flat sequences of numbers, and each
 * read method mirrors the matching write. A point is its coordinates as doubles, a segment is its
 * start point then its end point, and a polygon is an int count followed by that many points.
 * There is no type tag or version, so reader and writer must agree on what comes next.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
	public class GeometrySerialization
	{
		public static void Serialize(IMESSerializer writer, PointD point)
		{
			writer.Write(point.X);
			writer.Write(point.Y);
		}

		public static void Serialize(IMESSerializer writer, LineD segment)
		{
			Serialize(writer, segment.StartPoint);
			Serialize(writer, segment.EndPoint);
		}

		public static void Serialize(IMESSerializer writer, PolygonD polygon)
		{
			// The count comes from PointList while the points come from enumerating the polygon;
			// the two must agree for the stream to read back. A triangle is written as 3 followed
			// by six doubles.
			writer.Write(polygon.PointList.Count);
			foreach (PointD pt in polygon)
			{
				Serialize(writer, pt);
			}
		}

		public static void Serialize(IMESSerializer writer, Point3D point)
		{
			writer.Write(point.X);
			writer.Write(point.Y);
			writer.Write(point.Z);
		}

		public static void Serialize(IMESSerializer writer, Line3D segment)
		{
			Serialize(writer, segment.StartPoint);
			Serialize(writer, segment.EndPoint);
		}

		public static void Serialize(IMESSerializer writer, Polygon3D polygon)
		{
			writer.Write(polygon.PtList.Count);
			foreach (Point3D pt in polygon)
			{
				Serialize(writer, pt);
			}
		}

		public static PointD DeserializePointD(IMESDeserializer reader)
		{
			double x = reader.ReadDouble();
			double y = reader.ReadDouble();
			return new PointD(x, y);
		}

		public static LineD DeserializeLineD(IMESDeserializer reader)
		{
			PointD start = DeserializePointD(reader);
			PointD end = DeserializePointD(reader);
			return new LineD(start, end);
		}

		public static PolygonD DeserializePolygonD(IMESDeserializer reader)
		{
			// A count of zero or less yields an empty polygon.
			int count = reader.ReadInt32();
			List<PointD> points = new List<PointD>();
			for (int i = 0; i < count; i++)
			{
				points.Add(DeserializePointD(reader));
			}
			return new PolygonD(points);
		}

		public static Point3D DeserializePoint3D(IMESDeserializer reader)
		{
			double x = reader.ReadDouble();
			double y = reader.ReadDouble();
			double z = reader.ReadDouble();
			return new Point3D(x, y, z);
		}

		public static Line3D DeserializeLine3D(IMESDeserializer reader)
		{
			Point3D start = DeserializePoint3D(reader);
			Point3D end = DeserializePoint3D(reader);
			return new Line3D(start, end);
		}

		public static Polygon3D DeserializePolygon3D(IMESDeserializer reader)
		{
			int count = reader.ReadInt32();
			List<Point3D> points = new List<Point3D>();
			for (int i = 0; i < count; i++)
			{
				points.Add(DeserializePoint3D(reader));
			}
			return new Polygon3D(points);
		}
	}
}
