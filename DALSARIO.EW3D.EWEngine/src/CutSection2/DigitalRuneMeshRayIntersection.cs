/*
 * Builds DigitalRune collision objects for a terrain mesh and a set of plan-view cut lines, then
 * turns the collision contacts into a flat list of (double, int) pairs. CreateCollisionObjects
 * puts the terrain into one collision group and each cut line, extruded into a vertical quad, into
 * another. FilteringCondition accepts only pairs from different groups.
 * CollectAllIntersectionPoint reads the contacts and stores the pairs in IntersectedPoints, so it
 * must run after a collision query over the objects from CreateCollisionObjects.
 */
using DigitalRune;
using DigitalRune.Collections;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Meshes;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.Geometry;
using System.Collections.Generic;

using DR_CollisionObject = DigitalRune.Geometry.Collisions.CollisionObject;
using DR_IGeometricObject = DigitalRune.Geometry.IGeometricObject;
using TriangleMesh = DigitalRune.Geometry.Meshes.TriangleMesh;

namespace DALSARIO.EW3D.EWEngine.CutSection2
{
    partial class DigitalRuneMeshRayIntersection : IMeshRayIntersection
    {

        /// <summary>
        /// Registers the serial number with the DigitalRune library once, before the first instance
        /// of this class is created or any static member is used.
        /// </summary>
        static DigitalRuneMeshRayIntersection()
        {
            Licensing.AddSerialNumber("YOUR_DIGITALRUNE_SERIAL_NUMBER");
        }

        /// <summary>
        /// One sorted dictionary per cut line, keyed by position along that line, each holding the
        /// face indices met at that position.
        /// </summary>
        public List<SortedDictionary<double, FaceIndexList>> PointsWithFaceIndex { get; private set; }

        public DigitalRuneMeshRayIntersection(List<LineD> rayLine, ElementCoordinate2D elementCoordinate3D)
        {
            Lines = rayLine;
            MeshNetwork = elementCoordinate3D;

        }

        private static DR_IGeometricObject CreateMeshObject(ElementCoordinate2D elementCoordinate3D)
        {
            return GeometryHelper.ConvertTerrain(elementCoordinate3D);
        }

        private static List<DR_IGeometricObject> CreateCutPlaneObject(List<LineD> rayLine)
        {
            List<DR_IGeometricObject> a = new List<DR_IGeometricObject>();
            foreach (var item in rayLine)
            {

                a.Add(CreateCutPlaneObject(item));
            }
            return a;
        }

        /// <summary>
        /// Turns the 2D segment into a vertical rectangle running from z=1 down to z=-1 under the
        /// segment. Terrain lying between those heights is cut along the segment's plan trace.
        /// Vertex order is start-top, end-top, end-bottom, start-bottom, which keeps the quad from
        /// crossing itself.
        /// </summary>
        private static DR_IGeometricObject CreateCutPlaneObject(LineD rayLine)
        {
            // Exact intersection
            return GeometryHelper.ConvertPoly3DFace(new Polygon3D(new Point3D[]
                                                     {
                                            new Point3D(rayLine.StartPoint.X,rayLine.StartPoint.Y,1),
                                            new Point3D(rayLine.EndPoint.X,rayLine.EndPoint.Y,1),
                                            new Point3D(rayLine.EndPoint.X,rayLine.EndPoint.Y,-1),
                                            new Point3D(rayLine.StartPoint.X,rayLine.StartPoint.Y,-1)
                                                     })
            );
        }

        /// <summary>
        /// Each contact set pairs two objects, and either side may be the terrain. Both checks run,
        /// so the result does not depend on which side the terrain is on.
        /// </summary>
        private void CollectAllIntersectionPoint(ContactSetCollection contactSetCollection)
        {
            List<KeyValuePair<double, int>> allIntersectionPoints = new List<KeyValuePair<double, int>>();

            foreach (ContactSet item in contactSetCollection)
            {
                if (item.ObjectA.CollisionGroup == (int)ObjectType.Terrain)
                {
                    foreach (Contact contactPoint in item)
                    {
                        // The terrain is ObjectA here, so the other object's triangle-mesh shape
                        // is passed together with the terrain-side feature, FeatureA.
                        var pointWithFaceIndex = FindIncidentInfo((TriangleMeshShape)item.ObjectB.GeometricObject.Shape, contactPoint.FeatureA);
                        allIntersectionPoints.AddRange(pointWithFaceIndex);
                    }
                }

                if (item.ObjectB.CollisionGroup == (int)ObjectType.Terrain)
                {
                    foreach (Contact contactPoint in item)
                    {
                        // This mirrors the branch above: the terrain is ObjectB, so ObjectA's
                        // shape and FeatureB are used.
                        var pointWithFaceIndex = FindIncidentInfo((TriangleMeshShape)item.ObjectA.GeometricObject.Shape, contactPoint.FeatureB);
                        allIntersectionPoints.AddRange(pointWithFaceIndex);
                    }
                }
            }
            IntersectedPoints = allIntersectionPoints;
        }

        public List<KeyValuePair<double, int>> IntersectedPoints { get; private set; }

        /// <summary>
        /// Returns true only when the two objects are in different groups, so a pair of cut planes
        /// or a pair of terrain objects is rejected.
        /// </summary>
        private static bool FilteringCondition(Pair<DR_CollisionObject> pc)
        {
            return !(pc.First.CollisionGroup == pc.Second.CollisionGroup);
        }

        public List<LineD> Lines { get; private set; }
        public ElementCoordinate2D MeshNetwork { get; private set; }

        private void SetCollisionInformation(ContactSetCollection contactSetCollection)
        {
            foreach (ContactSet item in contactSetCollection)
            {
                var objectGroup = item.ObjectA.CollisionGroup;
            }
        }

        private enum ObjectType
        {
            Terrain = 0,
            CutPlane
        }

        /// <summary>
        /// The terrain is always the first entry, in group Terrain. It is followed by one
        /// CutPlane-group object per entry of Lines, in the same order.
        /// </summary>
        private List<DR_CollisionObject> CreateCollisionObjects()
        {
            List<DR_CollisionObject> ans = new List<DR_CollisionObject>();
            var terrain = new DR_CollisionObject(CreateMeshObject(MeshNetwork));
            terrain.CollisionGroup = (int)ObjectType.Terrain;
            ans.Add(terrain);
            foreach (var cutPlane in CreateCutPlaneObject(Lines))
            {
                var item = new DR_CollisionObject(cutPlane);
                item.CollisionGroup = (int)ObjectType.CutPlane;
                ans.Add(item);
            }
            
            return ans;
        }
    }
}
