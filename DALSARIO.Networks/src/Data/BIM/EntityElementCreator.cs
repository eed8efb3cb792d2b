/*
 * Builds IFC products for network edges in the xBIM store held by the base class. Create makes one
 * IfcCivilElement per edge, named by its mark. Its body representation holds one extruded solid
 * per point pair produced by Pairwise from the edge's 3D shape. Each solid extrudes the derived
 * class's cross-section profile along local Z, placed on the segment direction at its first point.
 * Create returns a new BIMExportFullResult alongside the element list.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Networks.Data.BIM;
using DALSARIO.Utilities.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using Xbim.Common.Step21;
using Xbim.Ifc;
using Xbim.Ifc4.DateTimeResource;
using Xbim.Ifc4.GeometricConstraintResource;
using Xbim.Ifc4.GeometricModelResource;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.PresentationAppearanceResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.ProfileResource;
using Xbim.Ifc4.PropertyResource;
using Xbim.Ifc4.RepresentationResource;
using Xbim.Ifc4.SharedBldgElements;

namespace DALSARIO.Networks.Data.BIM
{
    public abstract class EntityElementCreator<E, N, T> : InfrastructureElementCreatorBase where E : IEdge<N> where N : INode where T : class, INetworkContainer<E,N>
    {
        /// <summary>
        /// Called once for every solid built, so a multi-segment edge asks for its profile several
        /// times.
        /// </summary>
        protected abstract IfcProfileDef CreateCrossSectionProfile(E pipe);

        public EntityElementCreator(T proj, IfcStore model) : base(model)
        {
            Proj = proj;
        }
        
        public T Proj { get; }
        public ColorDefinition ColorDef { get; set; }

        IfcExtrudedAreaSolid CreateShape(E pipe, Point3D firstPt, Point3D secondPt)
        {
            return Model.Instances.New<IfcExtrudedAreaSolid>(solid3d =>
            {

                Line3D line3D = new (firstPt, secondPt);
                // Extrusion depth is the segment length; from (0,0,0) to (3,4,0) it is 5.
                solid3d.Depth = line3D.Length;

                solid3d.SweptArea = CreateCrossSectionProfile(pipe);

                solid3d.ExtrudedDirection = Model.Instances.New<IfcDirection>(dir =>
                {
                    // Extrusion runs along local Z, and the placement below turns local Z onto the
                    // segment direction.
                    dir.SetXYZ(0, 0, 1);
                });

                solid3d.Position = Model.Instances.New<IfcAxis2Placement3D>(pos =>
                {
                    Point3D dir = line3D.Direction;
                    pos.Axis = Model.Instances.New<IfcDirection>(dir2 =>
                    {
                        dir2.SetXYZ(dir.X, dir.Y, dir.Z);
                    });


                    pos.RefDirection = Model.Instances.New<IfcDirection>(dir2 =>
                    {
                        // Local X axis, which IFC needs not to be parallel to Axis; it is taken
                        // from GetExactNormalVector of the segment direction.
                        Point3D exDir = GetExactNormalVector(dir);
                        dir2.SetXYZ(exDir.X, exDir.Y, exDir.Z);
                    });

                    pos.Location = Model.Instances.New<IfcCartesianPoint>(p =>
                    {
                        p.SetXYZ(firstPt.X, firstPt.Y, firstPt.Z);
                    });
                });

                // Colour is optional; without ColorDef no styled item is created for the solid.
                if (ColorDef is not null)
                {
                    Model.Instances.New<IfcStyledItem>(style =>
                    {
                        style.Item = solid3d;
                        IfcSurfaceStyle ifcStyle = CreateSurfaceStyle(ColorDef);
                        style.Styles.Add(ifcStyle);
                    });
                }
            });
        }

        IfcShapeRepresentation CreateDefShape(E pipe)
        {
            return Model.Instances.New<IfcShapeRepresentation>(sh =>
            {
                // SingleOrDefault throws if the model holds more than one 3D context, and gives
                // null if there is none.
                sh.ContextOfItems = Model.Instances.OfType<IfcGeometricRepresentationContext>().SingleOrDefault(context => context.CoordinateSpaceDimension == 3);

                sh.RepresentationType = "SweptSolid";
                sh.RepresentationIdentifier = "Body";

                foreach (Tuple<Point3D, Point3D> pair in pipe.Shape3D.Pairwise().ToList())
                {
                    sh.Items.Add(CreateShape(pipe, pair.Item1, pair.Item2));
                }

            });
        }

        IfcCivilElement CreateEdgeElement(E pipe)
        {
            return Model.Instances.New<IfcCivilElement>(cElement =>
            {

                cElement.Name = pipe.Mark;

                cElement.Representation = Model.Instances.New<IfcProductDefinitionShape>(rep =>
                {
                    rep.Representations.Add(CreateDefShape(pipe));
                });

            });
        }

        public override Tuple<BIMExportFullResult, IList<IfcProduct>> Create()
        {
            List<IfcProduct> elements = new();
            // Only edges are exported here; nodes produce no elements.
            foreach (E e in Proj.NetworkEdges)
            {
                elements.Add(CreateEdgeElement(e));
            }

            return new Tuple<BIMExportFullResult, IList<IfcProduct>>(new BIMExportFullResult(), elements);
        }
    }
}
