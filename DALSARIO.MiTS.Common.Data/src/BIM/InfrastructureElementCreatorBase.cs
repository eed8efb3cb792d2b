/*
 * Builds IFC entities into an xBIM IfcStore for subclasses that turn infrastructure data into IFC
 * products. Each subclass implements Create, returning an export result with the products it made,
 * and uses the protected helpers to add points, a colour style and profile definitions to the
 * model. Instance helpers write into Model, while the static profile helpers write into the store
 * passed to them. GetExactNormalVector is pure geometry and creates no entities.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;
using Xbim.Common.Step21;
using Xbim.Ifc;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.PresentationAppearanceResource;
using Xbim.Ifc4.ProfileResource;
using Xbim.Ifc4.SharedBldgElements;

namespace DALSARIO.MiTS.Common.Data.BIM
{
	public abstract class InfrastructureElementCreatorBase : IInfrastructureElementCreator
	{
		/// <summary>
		/// Store that the instance helpers add entities to; it is set once by the constructor.
		/// </summary>
		protected IfcStore Model { get; }

		public abstract Tuple<BIMExportFullResult, IList<IfcProduct>> Create();

		public InfrastructureElementCreatorBase(IfcStore model)
		{
			Model = model;
		}

		/// <summary>
		// 直線方向からy=0とした時のz=0平面上との交点の外積をとって法線ベクトルを作成
		/// </summary>
		protected static Point3D GetExactNormalVector(Point3D direction)
		{
			var directionLine = new LineD((PointD)direction, PointD.Empty);
			// The direction is reduced to its XY projection here, so its Z takes no part until the
			// final step.
			var plumbPoint = directionLine.GetPerpPoint(-10, 0);

			var startLine = new LineD(plumbPoint, (PointD)direction);

			// z=0の時の外積を取得
			var zeroNormalVec = startLine.UnitVector();
			// Below this tolerance, dividing by Z would blow up, so a flat normal is returned.
			// Otherwise Z is chosen so the dot product with the direction is zero: unit (0.6, 0.8)
			// and direction (1, 1, 2) give Z = -(0.6 + 0.8) / 2 = -0.7. The result is not
			// renormalised.
			if (System.Math.Abs(direction.Z) < 0.00001)
				return new Point3D(zeroNormalVec.X, zeroNormalVec.Y, 0);

			// 一般化
			return new Point3D(zeroNormalVec.X, zeroNormalVec.Y,
				-(zeroNormalVec.X * direction.X + zeroNormalVec.Y * direction.Y) / direction.Z);
		}

		protected IfcCartesianPoint CreatePoint(PointD pt)
		{
			return Model.Instances.New<IfcCartesianPoint>(p =>
			{
				p.SetXY(pt.X, pt.Y);
			});
		}

		protected IfcCartesianPoint CreatePoint(Point3D pt)
		{
			return Model.Instances.New<IfcCartesianPoint>(p =>
			{
				p.SetXYZ(pt.X, pt.Y, pt.Z);
			});
		}

		/// <summary>
		/// Scales 0–255 channels to the 0–1 range IFC colours use, so (255, 51, 0) becomes (1.0,
		/// 0.2, 0.0). Any definition that is not a SingleColor falls back to pure green.
		/// </summary>
		private Tuple<double, double, double> Convert(ColorDefinition colorDef)
		{
			if (colorDef is SingleColor sinColor)
				return new Tuple<double, double, double>(sinColor.Color.R / 255.0, sinColor.Color.G / 255.0, sinColor.Color.B / 255.0);

			return new Tuple<double, double, double>(0, 1, 0);
		}

		protected IfcSurfaceStyle CreateSurfaceStyle(ColorDefinition colorMedia)
		{
			return Model.Instances.New<IfcSurfaceStyle>(sStyle =>
			{
				sStyle.Name = "surface style";
				sStyle.Side = IfcSurfaceSide.BOTH;
				// All three colours come from the same converted tuple, so diffuse, surface and
				// transmission colours are identical.
				sStyle.Styles.Add(Model.Instances.New<IfcSurfaceStyleRendering>(sRendering =>
				{
					var colorTuple = Convert(colorMedia);

					// diffusion color
					sRendering.DiffuseColour = Model.Instances.New<IfcColourRgb>(color =>
					{
						color.Name = "DiffusionColor";
						color.Blue = colorTuple.Item3;
						color.Green = colorTuple.Item2;
						color.Red = colorTuple.Item1;
					});

					// 進行色
					sRendering.SurfaceColour = Model.Instances.New<IfcColourRgb>(color =>
					{
						color.Name = "DiffusionColor";
						color.Blue = colorTuple.Item3;
						color.Green = colorTuple.Item2;
						color.Red = colorTuple.Item1;
					});

					// diffuse transmission color
					sRendering.DiffuseTransmissionColour = Model.Instances.New<IfcColourRgb>(color =>
					{
						color.Name = "DiffuseTransmissionColour";
						color.Blue = colorTuple.Item3;
						color.Green = colorTuple.Item2;
						color.Red = colorTuple.Item1;
					});
				}));
			});
		}

		/// <summary>
		/// The polygon's vertices go into one polyline in index order, with no closing point added.
		/// A polygon with no vertices yields a polyline with no points.
		/// </summary>
		protected static IfcArbitraryClosedProfileDef CreateCompositePolygonProfile(IfcStore model, PolygonD polys)
		{
			return model.Instances.New<IfcArbitraryClosedProfileDef>(poly =>
			{
				poly.ProfileType = IfcProfileTypeEnum.AREA;
				poly.OuterCurve = model.Instances.New<IfcPolyline>(curve =>
				{
					for (int i = 0; i < polys.PCount; ++i)
					{
						var point = model.Instances.New<IfcCartesianPoint>(pt =>
						{
							pt.SetXY(polys[i].X, polys[i].Y);
						});
						curve.Points.Add(point);
					}
				});
			});
		}

		protected static IfcRectangleHollowProfileDef CreateRectHollowProfile(IfcStore model, double rectWidth, double recHeight, double thickness)
		{
			return model.Instances.New<IfcRectangleHollowProfileDef>(poly =>
			{
				poly.ProfileType = IfcProfileTypeEnum.AREA;
				poly.WallThickness = thickness;
				poly.XDim = rectWidth;
				poly.YDim = recHeight;
				poly.Position = model.Instances.New<IfcAxis2Placement2D>(pos =>
				{
					pos.Location = model.Instances.New<IfcCartesianPoint>(p =>
					{
						// The rectangle is centred on its position, so lifting the centre by half
						// the height puts its bottom edge on y = 0. A height of 2 spans 0 to 2.
						p.SetXY(0, recHeight / 2);
					});
				});
			});
		}

		protected static IfcCircleHollowProfileDef CreateCircularHollowProfile(IfcStore model, double outerRadius, double thickness)
		{
			return model.Instances.New<IfcCircleHollowProfileDef>(ch =>
			{
				ch.Radius = outerRadius;
				ch.WallThickness = thickness;
				ch.Position = model.Instances.New<IfcAxis2Placement2D>(pos =>
				{
					pos.Location = model.Instances.New<IfcCartesianPoint>(p =>
					{
						// Raising the centre by the inner radius puts the bottom of the bore on y
						// = 0. With radius 0.5 and thickness 0.1, the centre sits at 0.4 and the
						// outer wall reaches down to -0.1.
						p.SetXY(0, outerRadius - thickness);
					});
				});
			});
		}

	}
}
