/*
 * Wraps a VectorDraw line so that its endpoints read and write as DALSARIO geometry points,
 * converting on each access. It derives the center, the 3D line and the 2D line from those
 * endpoints.
 */
using DALSARIO.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.VectorDrawUtilities.Entity
{
	public sealed class VLine : VGeometry
	{
		public vdLine Me => primary as vdLine;

		/// <summary>
		/// Center is always the midpoint of the endpoints, so it cannot be set directly; move
		/// StartPoint or EndPoint instead.
		/// </summary>
		public override DALSARIO.Geometry.Point3D Center
		{
			get { return ( StartPoint + EndPoint ) / 2.0; }
			set { throw new System.NotSupportedException(); }
		}

		public VLine( vdLine m ) : base( m )
		{ }

		public DALSARIO.Geometry.Point3D StartPoint
		{
			// Each read converts the stored point afresh, and setting converts the value and
			// writes it straight to the underlying vdLine.
			get { return Convertor.GeometryConvert.FromValue( Me.StartPoint ); }
			set { Me.StartPoint = Convertor.GeometryConvert.ToGPoint( value ); }
		}

		public DALSARIO.Geometry.Point3D EndPoint
		{
			get { return Convertor.GeometryConvert.FromValue( Me.EndPoint ); }
			set { Me.EndPoint = Convertor.GeometryConvert.ToGPoint( value ); }

		}

		public DALSARIO.Geometry.Line3D Line
		{
			get { return new DALSARIO.Geometry.Line3D( StartPoint, EndPoint ); }
		}

		public DALSARIO.Geometry.LineD Line2D
		{
			// Both endpoints go through the explicit PointD conversion before the 2D line is
			// built.
			get { return new DALSARIO.Geometry.LineD( (DALSARIO.Geometry.PointD)StartPoint, (DALSARIO.Geometry.PointD)EndPoint ); }
		}
	}
}
