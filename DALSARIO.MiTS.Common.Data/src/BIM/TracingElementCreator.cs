/*
 * Turns a VectorDraw drawing file into one IFC virtual element inside an existing IfcStore. Create
 * opens the file, scales every entity from the configured unit to metres, then hands the document
 * to a nested converter. The converter maps lines and polylines to IfcPolyline, circles to
 * IfcCircle and arcs to IfcCircularArcSegment2D, skips any other figure type, and gathers the
 * results into a single Curve3D shape representation. It then builds one styled presentation layer
 * per drawing layer and links each layer to the IFC items made from its figures.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Utilities.Measurements;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xbim.Common;
using Xbim.Ifc;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.PresentationAppearanceResource;
using Xbim.Ifc4.PresentationOrganizationResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.RepresentationResource;

namespace DALSARIO.MiTS.Common.Data.BIM
{
    public class TracingElementCreator : InfrastructureElementCreatorBase
    {
        /// <summary>
        /// Path of the drawing to trace; Create checks it exists and reports a missing file through
        /// the result rather than by throwing.
        /// </summary>
        private readonly string _tracingFile;
        /// <summary>
        /// Unit the drawing's coordinates are expressed in; Create scales from it to metres before
        /// conversion.
        /// </summary>
        private readonly Unit _scaleUnit;

        public TracingElementCreator(IfcStore model, string tracingFile, Unit scaleUnit) : base(
            model)
        {
            _tracingFile = tracingFile;
            _scaleUnit = scaleUnit;
        }

        /// <summary>
        /// Holds the target store and the opened drawing; GenerateTracingElement is its only public
        /// entry and drives the mapping and layer steps.
        /// </summary>
        private class VdDocumentIFCConverter
        {
            private readonly IfcStore _ifcStore;
            private readonly vdDocument _vdDocument;

            public VdDocumentIFCConverter(IfcStore ifcStore, vdDocument vdDocument)
            {
                _ifcStore = ifcStore;
                _vdDocument = vdDocument;
            }

            private static IfcColourRgb SetColor(IfcStore model, Color color)
            {
                // IFC colour channels run from 0 to 1 while Color uses 0 to 255, so each channel
                // is divided by 255; for example red 255 becomes 1.0 and 128 becomes about 0.502.
                double divider = 255.0;
                return model.Instances.New<IfcColourRgb>(cc =>
                {
                    cc.Blue = color.B / divider;
                    cc.Red = color.R / divider;
                    cc.Green = color.G / divider;
                });
            }

            private static IfcCurveStyle IfcCurveStyle(IfcStore model, Color color)
            {
                // Each call creates a new style and a new colour entity, so layers never share
                // style instances.
                return model.Instances.New<IfcCurveStyle>(cStyle =>
                {
                    cStyle.CurveColour = SetColor(model, color);
                });
            }

            private static (bool, IfcRepresentationItem) GetIFCEntities(IfcStore model, vdFigure vdFigure)
            {
                // The flag tells the caller whether the figure was converted; a false result with
                // a null item means the figure type is not handled and it is left out of the
                // representation.
                switch (vdFigure)
                {
                    case vdLine vdLine:
                        return (true, CreatePolyline(model, vdLine));
                    case vdPolyline vdPolyline:
                        return (true, CreatePolyline(model, vdPolyline));
                    case vdCircle circle:
                        return (true, CreateCircle(model, circle));
                    case vdArc arc:
                        return (true, ConvertArc(model, arc));
                    default:
                        return (false, null);
                }
            }


            private static IfcCircularArcSegment2D ConvertArc(IfcStore model, vdArc arc)
            {
                return model.Instances.New<IfcCircularArcSegment2D>(arcSeg =>
                {
                    // Direction is fixed to counter-clockwise, which the start direction below
                    // relies on.
                    arcSeg.IsCCW = true;
                    arcSeg.Radius = arc.Radius;
                    // Start direction is the tangent at the start point, which for a
                    // counter-clockwise arc is the start angle plus 90 degrees in radians; for
                    // example a start angle of 0 gives about 1.5708, pointing along +Y.
                    arcSeg.StartDirection = 90.0 * (Math.PI / 180) + arc.StartAngle;
                    arcSeg.StartPoint = model.Instances.New<IfcCartesianPoint>(pt =>
                    {
                        var vdSPt = arc.getStartPoint();
                        pt.SetXYZ(vdSPt.x, vdSPt.y, vdSPt.z);
                    });
                    // The end of the segment follows from this length together with the radius and
                    // start direction, so no end point is stored.
                    arcSeg.SegmentLength = arc.Length();
                });
            }

            public IfcVirtualElement GenerateTracingElement()
            {
                return _ifcStore.Instances.New<IfcVirtualElement>(ve =>
                {
                    ve.Name = "TracingElements";
                    ve.Representation = _ifcStore.Instances.New<IfcProductDefinitionShape>(rep =>
                    {
                        rep.Representations.Add(MapVectorDrawElements());
                    });
                });
            }

            private IfcShapeRepresentation MapVectorDrawElements()
            {
                return _ifcStore.Instances.New<IfcShapeRepresentation>(sr =>
                {
                    // SingleOrDefault yields null when the store has no 3D context and throws when
                    // it has more than one.
                    sr.ContextOfItems = _ifcStore.Instances.OfType<IfcGeometricRepresentationContext>()
                        .SingleOrDefault(context => context.CoordinateSpaceDimension == 3);
                    sr.RepresentationIdentifier = "Body";
                    sr.RepresentationType = "Curve3D";
                    // Remembers which IFC item came from which figure so AssignLayers can attach
                    // layers by looking up figures.
                    Dictionary<vdFigure, IfcRepresentationItem> itemsMapping =
                        new Dictionary<vdFigure, IfcRepresentationItem>();
                    foreach (vdFigure vdFigure in _vdDocument.Model.Entities)
                    {
                        var (get, entity) = GetIFCEntities(_ifcStore, vdFigure);
                        if (get)
                        {
                            sr.Items.Add(entity);
                            itemsMapping.Add(vdFigure, entity);
                        }
                    }

                    // Runs only after every item has been created, so each converted figure can
                    // already be found in the mapping.
                    AssignLayers(itemsMapping);
                });
            }

            private static IfcCircle CreateCircle(IfcStore model, vdCircle circle)
            {
                return model.Instances.New<IfcCircle>(cir =>
                {
                    cir.Radius = circle.Radius;
                    // Placement uses Z as axis, X as reference direction and the centre as origin,
                    // so the circle always lies parallel to the XY plane at the centre's height.
                    cir.Position = model.Instances.New<IfcAxis2Placement3D>(position =>
                    {
                        position.Axis = model.Instances.New<IfcDirection>(direction =>
                        {
                            direction.SetXYZ(0, 0, 1);
                        });
                        position.RefDirection = model.Instances.New<IfcDirection>(direction =>
                        {
                            direction.SetXYZ(1, 0, 0);
                        });
                        position.Location = model.Instances.New<IfcCartesianPoint>(p =>
                        {
                            p.SetXYZ(circle.Center.x, circle.Center.y, circle.Center.z);
                        });
                    });
                });
            }

            private static IfcPolyline CreatePolyline(IfcStore model, vdLine vdLine)
            {
                return model.Instances.New<IfcPolyline>(line =>
                {
                    line.Points.Add(model.Instances.New<IfcCartesianPoint>(p =>
                    {
                        p.X = vdLine.StartPoint.x;
                        p.Y = vdLine.StartPoint.y;
                        p.Z = vdLine.StartPoint.z;
                    }));
                    line.Points.Add(model.Instances.New<IfcCartesianPoint>(p =>
                    {
                        p.X = vdLine.EndPoint.x;
                        p.Y = vdLine.EndPoint.y;
                        p.Z = vdLine.EndPoint.z;
                    }));
                });
            }

            private static IfcPolyline CreatePolyline(IfcStore model, vdPolyline vdPolyline)
            {
                return model.Instances.New<IfcPolyline>(line =>
                {
                    // One IFC point per vertex, in the drawing's vertex order.
                    foreach (Vertex vertex in vdPolyline.VertexList)
                    {
                        line.Points.Add(model.Instances.New<IfcCartesianPoint>(p =>
                        {
                            p.X = vertex.x;
                            p.Y = vertex.y;
                            p.Z = vertex.z;
                        }));
                    }


                    // When the flag equals the close flag, the first vertex is repeated at the end
                    // so the IFC polyline closes; a closed triangle with three vertices thus
                    // yields four points.
                    if (vdPolyline.Flag == VdConstPlineFlag.PlFlagCLOSE)
                        line.Points.Add(model.Instances.New<IfcCartesianPoint>(p =>
                        {
                            p.X = vdPolyline.VertexList[0].x;
                            p.Y = vdPolyline.VertexList[0].y;
                            p.Z = vdPolyline.VertexList[0].z;
                        }));
                });
            }

            private void AssignLayers(Dictionary<vdFigure, IfcRepresentationItem> itemsMapping)
            {
                // Every drawing layer gets an IFC layer with its name, state and pen colour, even
                // a layer with no converted figures.
                foreach (vdLayer vdLayer in _vdDocument.Layers)
                {
                    _ifcStore.Instances.New<IfcPresentationLayerWithStyle>(ifcLayer =>
                    {
                        ifcLayer.Name = vdLayer.Name;
                        ifcLayer.LayerFrozen = vdLayer.Frozen;
                        ifcLayer.LayerOn = vdLayer.On;
                        ifcLayer.Description = vdLayer.Description;
                        ifcLayer.LayerStyles.Add(IfcCurveStyle(_ifcStore, vdLayer.PenColor.SystemColor));
                        foreach (vdFigure vdFigure in vdLayer.GetReferenceObjects())
                        {
                            // Figures of unhandled types were never mapped, so they are skipped
                            // here instead of failing the lookup.
                            if (itemsMapping.ContainsKey(vdFigure))
                            {
                                ifcLayer.AssignedItems.Add(itemsMapping[vdFigure]);
                            }
                        }
                    });
                }
            }
        }

        public override Tuple<BIMExportFullResult, IList<IfcProduct>> Create()
        {
            // Disposing the component at the end of the block releases the opened drawing after
            // conversion.
            using (var component = new vdDocumentComponent())
            {
                // A missing file returns a MixResult with a message and an empty product list, so
                // no element is added.
                if (!File.Exists(_tracingFile))
                {
                    return new Tuple<BIMExportFullResult, IList<IfcProduct>>(
                        new BIMExportFullResult(BIMExportedStatus.MixResult,
                            new List<string>() {"Tracing not exist"}), new List<IfcProduct>());
                }

                component.Document.Open(_tracingFile);
                foreach (vdFigure vdFigure in component.Document.Model.Entities)
                {
                    // Factor from the scale unit to metres; for millimetres it is 0.001, so a 5000
                    // mm line becomes 5 m, applied equally on all three axes.
                    double unit = Measurement.Convert(1, _scaleUnit, Unit.Meter);
                    Matrix scaleMatrix = new Matrix();
                    scaleMatrix.ScaleMatrix(unit, unit, unit);
                    vdFigure.Transformby(scaleMatrix);
                }


                // The converter gets the already scaled document, so scaling must come first or
                // IFC coordinates would stay in the source unit.
                VdDocumentIFCConverter converter = new VdDocumentIFCConverter(Model, component.Document);
                var tracingElement = converter.GenerateTracingElement();
                return new Tuple<BIMExportFullResult, IList<IfcProduct>>(
                    new BIMExportFullResult(BIMExportedStatus.Success, new List<string>()),
                    new List<IfcProduct>() {tracingElement});
            }
        }
    }
}
