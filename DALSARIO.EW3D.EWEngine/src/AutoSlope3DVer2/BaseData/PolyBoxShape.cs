using System.Collections.Generic;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.Geometry;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	/// <summary>
	/// <para>
	/// We need our own shape because we need to know where away exactly it is. we probably can manually
	/// provide pose but we need to know the shape in order to obtain more information. By this I mean leter
	/// for contact detial, we need to get access to the individual shape to get acccess to the underlying
	/// polygon represented by the shape. This is probably just for convinience. Other wise, you need to keep track of the sub shape.
	/// </para>
	/// </summary>
	internal class PolyBoxShape : CompositeShape
	{
		/// <summary>
		/// Defaults to OffsetLeft placement, unlike the BoxShapeStruct overload that uses Middle.
		/// </summary>
		public PolyBoxShape(double boxSize, double maxZ, double minZ, params PointD[] points)
			: this(boxSize, maxZ, minZ, new List<PointD>(points))
		{
		}

		public PolyBoxShape(double boxSize, double maxZ, double minZ, List<PointD> points)
			: this(boxSize, maxZ, minZ, new PolygonD(points))
		{
		}

		public PolyBoxShape(double boxSize, double maxZ, double minZ, PolygonD polygonD)
			: this(boxSize, maxZ, minZ, LineToBox.EnumCondition.OffsetLeft, polygonD)
		{
		}

		public PolyBoxShape(BoxShapeStruct boxShapeStruct, LineToBox.EnumCondition enumCondition, PolygonD polygonD) 
			: this(boxShapeStruct.BoxSize, boxShapeStruct.MaxZ, boxShapeStruct.MinZ, enumCondition, polygonD)
		{

		}

		/// <summary>
		/// One box child per polygon edge, in edge order; no face is added.
		/// </summary>
		public PolyBoxShape(double boxSize, double maxZ, double minZ, LineToBox.EnumCondition enumCondition, PolygonD polygonD)
		{
			var lineToBox = new LineToBox(boxSize, maxZ, minZ);

			for (int i = 0; i < polygonD.GetPolyLines().Count; ++i)
			{		
				var p = lineToBox.GenerateBoxGeometryShape(polygonD.GetPolyLines()[i], enumCondition);
				this.Children.Add(p);
			}
		}

		/// <summary>
		/// This overload defaults to Middle placement.
		/// </summary>
		public PolyBoxShape(BoxShapeStruct boxShapeStruct, PolygonD polygonD) : this(boxShapeStruct, LineToBox.EnumCondition.Middle, polygonD)
		{
		}
	}
}
