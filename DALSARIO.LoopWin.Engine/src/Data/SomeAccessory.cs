/*
 * Defines the symbols for four pipeline accessories: a pumping station, a service reservoir, a
 * water tower and a treatment work. Each can be drawn three ways: as a VectorDraw block insert in
 * plan, as loose geometry for a long section, or as a four-corner bounding polygon. Draw builds
 * the class's named block the first time it is missing from a document. It then places an insert
 * at the point Offset along Pipe, turned by the pipe's direction there plus Rotation. RectBound
 * traces the same footprint in plan from the same UnitSize multiples, so the two stay aligned only
 * while their sizes agree.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.WinForm;
using DALSARIO.VectorDrawUtilities.Entity;
using System.Collections.Generic;
using System.ComponentModel;

using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.LoopWin.Data
{
    /// <summary>
    /// 抽水站
    /// </summary>
    [Description("Pumping Station")]
    public class PumpingStation : Accessory
    {
        /// <summary>
        /// Every PumpingStation shares this name, so one block definition per document serves all
        /// instances. The suffix keeps it apart from the other three accessory blocks, which share
        /// the same ProjExt prefix.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_PumpingStation_Accessory";

        public PumpingStation(Project proj) : base(proj) { }

        /// <summary>
        /// Both constructors pass their arguments to Accessory unchanged; Draw and RectBound later
        /// read Pipe, Offset and Rotation from the base.
        /// </summary>
        public PumpingStation(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset) { }

        /// <summary>
        /// Builds the triangle block if the document lacks it, then adds one insert for this
        /// instance to the active layout when a pipe is attached.
        /// </summary>
        public override void Draw(vdDocument document, string layerName)
        {
            vdBlock block = document.Blocks.FindName(BlockName);
            // A block already in the document is reused as it stands, so changes to the
            // coordinates below or to layerName reach only documents that do not yet hold this
            // block.
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);
                vdLine line = new vdLine();
                // Attaches the entity to the document without registering it, so
                // setDocumentDefaults can take that document's defaults; the entity lives only
                // inside the block.
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // Triangle base, 4 units wide and centred on the block origin, which is the
                // insertion point; with UnitSize 1 it runs from x -2 to x 2.
                line.StartPoint = new gPoint(-1 * 2 * UnitSize, 0);
                line.EndPoint = new gPoint(1 * 2 * UnitSize, 0);
                // The colour follows the layer, and the layer is fixed when the block is first
                // built; later calls with another layerName change only the insert's layer.
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // The same variable is reused for a new entity; this line and the next join the
                // apex at (0, 6U) to the two base ends, closing the triangle.
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 6 * UnitSize);
                line.EndPoint = new gPoint(-1 * 2 * UnitSize, 0);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 6 * UnitSize);
                line.EndPoint = new gPoint(1 * 2 * UnitSize, 0);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
            }
            // With no pipe the block is still defined, but nothing appears in the drawing.
            if (Pipe != null)
            {
                // The insertion point keeps the pipe's Z at Offset, so the symbol sits at that
                // elevation.
                Point3D pt = Pipe.Point3DAt(Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();

                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
                // Both angles are in degrees and are added before conversion; with a pipe heading
                // 30 and Rotation 90, the insert turns by 120 degrees, or about 2.094 radians.
                insert.Rotation = XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);

                // The insert goes to whichever layout is active at call time, not always to model
                // space.
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Long-section form of the same triangle in bare units, without UnitSize; the figures
        /// match the block at UnitSize 1.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>()
            {
                vdraw.CreateLine(-2, 0, 2, 0),
                vdraw.CreateLine(0, 6, -2, 0),
                vdraw.CreateLine(0, 6, 2, 0),
            };
        }

        /// <summary>
        /// Plan footprint of the symbol as four corners; the polygon is empty when no pipe is
        /// attached.
        /// </summary>
        public override PolygonD RectBound
        {
            get
            {
                PolygonD rect = new PolygonD();
                if (Pipe != null)
                {
                    double station;
                    // LineAt returns the pipe segment under Offset and sets station, the position
                    // that Interpolate_Abs takes on that segment.
                    LineD line = Pipe.LineAt(Offset, out station);
                    // Trims the segment to the base width around the symbol point; with UnitSize 1
                    // and station 10, it spans 8 to 12, matching the 4-unit base.
                    line = new LineD(line.Interpolate_Abs(station - UnitSize * 2), line.Interpolate_Abs(station + UnitSize * 2));
                    PointD pt = Pipe.PointAt(Offset);
                    // Turns the line only by Rotation about the symbol point, because the segment
                    // already follows the pipe direction that Draw adds through LineAngleAt.
                    line = line.RotateAt(XMath.Deg2Rad(Rotation), pt);
                    // The 6-unit offset matches the apex height, and the zero offset is the base
                    // line itself.
                    LineD line2 = line.ParallelLine(-1 * UnitSize * 6);
                    LineD line3 = line.ParallelLine(0);
                    // Corners go along one side and back along the other, so the ring does not
                    // cross itself.
                    rect.Add(line2.StartPoint);
                    rect.Add(line2.EndPoint);
                    rect.Add(line3.EndPoint);
                    rect.Add(line3.StartPoint);
                }
                return rect;
            }
        }
    }

    /// <summary>
    ///  配水池
    /// </summary>
    [Description("Service Resevoir")]
    public class ServiceResevoir : Accessory
    {
        /// <summary>
        /// One shared block name for every ServiceResevoir, distinct from the other accessory
        /// blocks.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_ServiceResevoir_Accessory";

        public ServiceResevoir(Project proj) : base(proj) { }

        public ServiceResevoir(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset) { }

        /// <summary>
        /// Same flow as PumpingStation.Draw, with a rectangle as the block content.
        /// </summary>
        public override void Draw(vdDocument document, string layerName)
        {
            vdBlock block = document.Blocks.FindName(BlockName);
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);
                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // Top and bottom edges of a rectangle 6U wide and 4U tall, centred on the
                // insertion point.
                line.StartPoint = new gPoint(-3 * UnitSize, 2 * UnitSize);
                line.EndPoint = new gPoint(3 * UnitSize, 2 * UnitSize);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-3 * UnitSize, -2 * UnitSize);
                line.EndPoint = new gPoint(3 * UnitSize, -2 * UnitSize);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The two vertical edges close the rectangle at x = ±3U.
                line.StartPoint = new gPoint(-3 * UnitSize, 2 * UnitSize);
                line.EndPoint = new gPoint(-3 * UnitSize, -2 * UnitSize);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);


                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(3 * UnitSize, 2 * UnitSize);
                line.EndPoint = new gPoint(3 * UnitSize, -2 * UnitSize);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
            }
            if (Pipe != null)
            {
                Point3D pt = Pipe.Point3DAt(Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();

                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
                insert.Rotation = XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);

                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Rectangle in bare units, equal to the block at UnitSize 1.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>()
            {
                vdraw.CreateLine(-3, 2, 3, 2),
                vdraw.CreateLine(-3, -2, 3, -2),
                vdraw.CreateLine(-3, 2, -3, -2),
                vdraw.CreateLine(3, 2, 3, -2),
            };
        }

        /// <summary>
        /// Rebuilds the 6U by 4U rectangle in plan around the symbol point on the pipe.
        /// </summary>
        public override PolygonD RectBound
        {
            get
            {
                PolygonD rect = new PolygonD();
                if (Pipe != null)
                {
                    double station;
                    LineD line = Pipe.LineAt(Offset, out station);
                    // Half-width 3U along the pipe; with UnitSize 1 and station 10, the line spans
                    // 7 to 13.
                    line = new LineD(line.Interpolate_Abs(station - UnitSize * 3), line.Interpolate_Abs(station + UnitSize * 3));
                    PointD pt = Pipe.PointAt(Offset);
                    line = line.RotateAt(XMath.Deg2Rad(Rotation), pt);
                    // Offsets of -2U and +2U give the 4U height; unlike the triangle, the box
                    // straddles the pipe line.
                    LineD line2 = line.ParallelLine(-1 * UnitSize * 2);
                    LineD line3 = line.ParallelLine(1 * UnitSize * 2);
                    rect.Add(line2.StartPoint);
                    rect.Add(line2.EndPoint);
                    rect.Add(line3.EndPoint);
                    rect.Add(line3.StartPoint);
                }
                return rect;
            }
        }
    }

    /// <summary>
    ///  水塔
    /// </summary>
    [Description("Water Tower")]
    public class WaterTower : Accessory
    {
        /// <summary>
        /// One shared block name for every WaterTower.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_WaterTower_Accessory";

        public WaterTower(Project proj) : base(proj) { }

        public WaterTower(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset) { }

        /// <summary>
        /// Same flow as the other Draw methods; the block holds a single circle.
        /// </summary>
        public override void Draw(vdDocument document, string layerName)
        {
            vdBlock block = document.Blocks.FindName(BlockName);
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);

                // Circle of radius 2.5U centred on the insertion point, so rotating the insert
                // leaves its outline unchanged.
                vdCircle Ele = new vdCircle();
                Ele.SetUnRegisterDocument(document);
                Ele.setDocumentDefaults();
                Ele.Center = new gPoint(0, 0);
                Ele.Radius = 2.5 * UnitSize;
                Ele.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                Ele.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(Ele);
            }
            if (Pipe != null)
            {
                Point3D pt = Pipe.Point3DAt(Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();

                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
                insert.Rotation = XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);

                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Circle of radius 2.5 in bare units, matching the block at UnitSize 1.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>()
            {
                vdraw.CreateCircle(new PointD(0,0),2.5),
            };
        }

        /// <summary>
        /// Bounds the circle with a square; the polygon is not the circle itself.
        /// </summary>
        public override PolygonD RectBound
        {
            get
            {
                PolygonD rect = new PolygonD();
                if (Pipe != null)
                {
                    double station;
                    LineD line = Pipe.LineAt(Offset, out station);
                    // The side along the pipe is the circle's diameter, 5U; with UnitSize 1 and
                    // station 10, it spans 7.5 to 12.5.
                    line = new LineD(line.Interpolate_Abs(station - 2.5 * UnitSize), line.Interpolate_Abs(station + 2.5 * UnitSize));
                    PointD pt = Pipe.PointAt(Offset);
                    line = line.RotateAt(XMath.Deg2Rad(Rotation), pt);
                    // Offsets of ±2.5U give the other 5U side, so the square just encloses the
                    // circle at any Rotation.
                    LineD line2 = line.ParallelLine(-1 * 2.5 * UnitSize);
                    LineD line3 = line.ParallelLine(2.5 * UnitSize);
                    rect.Add(line2.StartPoint);
                    rect.Add(line2.EndPoint);
                    rect.Add(line3.EndPoint);
                    rect.Add(line3.StartPoint);
                }
                return rect;
            }
        }
    }

    /// <summary>
    /// 处理厂
    /// </summary>
    [Description("Treatment Work")]
    public class TreatmentWork : Accessory
    {
        /// <summary>
        /// One shared block name for every TreatmentWork.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_TreatmentWork_Accessory";

        public TreatmentWork(Project proj) : base(proj) { }

        public TreatmentWork(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset) { }

        /// <summary>
        /// Same flow as the other Draw methods; the block holds a square and a small centre mark.
        /// </summary>
        public override void Draw(vdDocument document, string layerName)
        {
            vdBlock block = document.Blocks.FindName(BlockName);
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);

                // Four edges of a 4U square centred on the insertion point: top, bottom, left,
                // then right.
                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-1 * 2 * UnitSize, 2 * UnitSize);
                line.EndPoint = new gPoint(1 * 2 * UnitSize, 2 * UnitSize);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-1 * 2 * UnitSize, -2 * UnitSize);
                line.EndPoint = new gPoint(1 * 2 * UnitSize, -2 * UnitSize);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-1 * 2 * UnitSize, 2 * UnitSize);
                line.EndPoint = new gPoint(-1 * 2 * UnitSize, -2 * UnitSize);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);


                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(1 * 2 * UnitSize, 2 * UnitSize);
                line.EndPoint = new gPoint(1 * 2 * UnitSize, -2 * UnitSize);
                line.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // Small circle of radius 0.2U at the centre of the square.
                vdCircle Ele = new vdCircle();
                Ele.SetUnRegisterDocument(document);
                Ele.setDocumentDefaults();
                Ele.Center = new gPoint(0, 0);
                Ele.Radius = 0.2 * UnitSize;
                Ele.PenColor = new VectorDraw.Professional.vdObjects.vdColor(vdColor.ColorType.ByLayer);
                Ele.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(Ele);
            }
            if (Pipe != null)
            {
                Point3D pt = Pipe.Point3DAt(Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();

                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
                insert.Rotation = XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);

                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Square and centre circle in bare units, equal to the block at UnitSize 1.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>()
            {
                vdraw.CreateLine(-2, 2, 2, 2),
                vdraw.CreateLine(-2, -2, 2, -2),
                vdraw.CreateLine(-2, 2, -2, -2),
                vdraw.CreateLine(2, 2, 2, -2),
                vdraw.CreateCircle(new PointD(0,0),0.2),
            };
        }

        /// <summary>
        /// Plan footprint equal to the 4U square; the inner circle lies within it and adds nothing.
        /// </summary>
        public override PolygonD RectBound
        {
            get
            {
                PolygonD rect = new PolygonD();
                if (Pipe != null)
                {
                    double station;
                    LineD line = Pipe.LineAt(Offset, out station);
                    // Half-width 2U along the pipe; with UnitSize 1 and station 10, the line spans
                    // 8 to 12.
                    line = new LineD(line.Interpolate_Abs(station - 2 * UnitSize), line.Interpolate_Abs(station + 2 * UnitSize));
                    PointD pt = Pipe.PointAt(Offset);
                    line = line.RotateAt(XMath.Deg2Rad(Rotation), pt);
                    // Offsets of ±2U set the square's other side, centred on the pipe line.
                    LineD line2 = line.ParallelLine(-1 * 2 * UnitSize);
                    LineD line3 = line.ParallelLine(2 * UnitSize);
                    rect.Add(line2.StartPoint);
                    rect.Add(line2.EndPoint);
                    rect.Add(line3.EndPoint);
                    rect.Add(line3.StartPoint);
                }
                return rect;
            }
        }
    }
}
