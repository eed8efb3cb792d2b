/*
 * When a slope triangle hits this wall constraint, it records a vertical triangle standing on the
 * wall's 2D line, paired with the platform polygon it connects to. The triangle's vertex order is
 * chosen by comparing its normal with the hit triangle's normal.
 */
using System.Collections.Generic;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Shapes;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal class WallConstraintShape : TriangleMeshShapeWithIndex
    {
        /// <summary>
        /// This is the 2D line the wall stands on.
        /// </summary>
        public readonly LineD Definition;

        public WallConstraintShape(TriangleMesh mesh, TriangleMeshType meshType, int originalIndex,
            List<int> connectingIndexes,
            LineD definition,
            PolygonD connectingPlatform)
            : base(mesh, meshType, originalIndex, connectingIndexes)
        {
            Definition = definition;
            ConnectingPlatform = connectingPlatform;
        }

        public PolygonD ConnectingPlatform { get; }

        public override void HandleCollision(CollisionCollection? collisions, PlanePart slope,
            DigitalRune.Geometry.Shapes.Triangle triangle)
        {
            // Two points at height 0 over the line's ends and one at height 10 over its start span
            // the vertical plane through the line.
            var wallPolygon = new Polygon3D(new[]
                {
                    new Point3D(Definition.StartPoint, 0),
                    new Point3D(Definition.EndPoint, 0),
                    new Point3D(Definition.StartPoint, 10)
                }
            ).ReturnCounterClockWise();
            // If this normal, cast to PointD, has a negative dot product with the hit triangle's
            // normal, the polygon is rebuilt with its last two vertices swapped before
            // ReturnCounterClockWise.
            if (PointD.Dot((PointD)wallPolygon.Normal(), (PointD)StupidConvertor.Convert(triangle.Normal)) < 0)
            {
                wallPolygon = new Polygon3D(new[]
                    {
                        new Point3D(Definition.StartPoint, 0),
                        new Point3D(Definition.StartPoint, 10),
                        new Point3D(Definition.EndPoint, 0)
                    }
                ).ReturnCounterClockWise();
            }

            // The wall triangle is filed in collisions.Walls with the connecting platform, so
            // collisions must be non-null.
            collisions.Walls.Add(wallPolygon, ConnectingPlatform);
        }
    }
}
