/*
 * Draws a meter on a pipe as leads on both sides of a square box, with an arrow below the box
 * pointing along the pipe. Draw builds the shared VectorDraw block once per document from lines
 * scaled by Accessory.UnitSize, then places an insert at Offset along Pipe, rotated to the pipe
 * angle plus Rotation. DrawLongSec returns the leads and box in raw units through a VDraw.
 * RectBound returns the four corners of a band beside the pipe around the symbol, or an empty
 * polygon when there is no pipe.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.WinForm;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using DALSARIO.VectorDrawUtilities.Entity;
namespace DALSARIO.LoopWin.Data
{
    [Description("Meter")]
    public class Meter : Accessory
    {
        /// <summary>
        /// Name the block is stored and looked up under, so all meters in one document reuse a
        /// single definition.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_Meter_Accessory";

        public Meter(Project proj) : base(proj) { }

        public Meter(Project proj, string pipeMark, double rotation, double offset)
            : base(proj, pipeMark, rotation, offset)
        { }

        public override void Draw(vdDocument document, string layerName)
        {
            //只有块这个文件初次使用时才进行这个操作
            vdBlock block = document.Blocks.FindName(BlockName);
            // The block is built only when the lookup fails; once it exists, its geometry is not
            // rebuilt by later calls.
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);

                // Left lead stops at x = -2, the box's left edge, so the pipe line is not drawn
                // through the box.
                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-6.0 * Accessory.UnitSize, 0);
                line.EndPoint = new gPoint(-2.0 * Accessory.UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // Four lines follow, forming the box from -2 to 2 units on both axes: left, top,
                // bottom, right.
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2.0 * Accessory.UnitSize, 2 * Accessory.UnitSize);
                line.EndPoint = new gPoint(-2.0 * Accessory.UnitSize, -2.0 * Accessory.UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2.0 * Accessory.UnitSize, 2 * Accessory.UnitSize);
                line.EndPoint = new gPoint(2.0 * Accessory.UnitSize, 2 * Accessory.UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2.0 * Accessory.UnitSize, -2.0 * Accessory.UnitSize);
                line.EndPoint = new gPoint(2.0 * Accessory.UnitSize, -2 * Accessory.UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(2.0 * Accessory.UnitSize, 2 * Accessory.UnitSize);
                line.EndPoint = new gPoint(2.0 * Accessory.UnitSize, -2.0 * Accessory.UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // Right lead starts at the box's right edge, x = 2, and runs to 6, matching the
                // left lead's 4-unit length.
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(2.0 * Accessory.UnitSize, 0 * Accessory.UnitSize);
                line.EndPoint = new gPoint(6.0 * Accessory.UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // Arrow shaft one unit below the box's bottom edge, spanning the box width from x
                // = -2 to 2.
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2.0 * Accessory.UnitSize, -3.0 * Accessory.UnitSize);
                line.EndPoint = new gPoint(2.0 * Accessory.UnitSize, -3 * Accessory.UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // The head is two strokes from the tip at (2, -3) back to x = 1, half a unit up
                // and down, so the arrow points toward +x.
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(2.0 * Accessory.UnitSize, -3 * Accessory.UnitSize);
                line.EndPoint = new gPoint(1.0 * Accessory.UnitSize, -2.5 * Accessory.UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(2.0 * Accessory.UnitSize, -3 * Accessory.UnitSize);
                line.EndPoint = new gPoint(1.0 * Accessory.UnitSize, -3.5 * Accessory.UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
            }
            // Without a pipe there is nothing to place; the block stays defined for later calls.
            if (this.Pipe != null)
            {
                DALSARIO.Geometry.Point3D point = this.Pipe.Point3DAt(this.Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();
                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(point.X, point.Y, point.Z);
                // Angle is in degrees until Deg2Rad; a pipe at 0 degrees with Rotation 180 flips
                // the arrow to point along -x.
                insert.Rotation = DALSARIO.Geometry.XMath.Deg2Rad(this.Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Returns six lines only, the leads and box; the arrow under the box exists in the block
        /// alone.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            List<VGeometry> list = new List<VGeometry>();
            list.Add(vdraw.CreateLine(-6.0, 0, -2.0, 0));
            list.Add(vdraw.CreateLine(-2.0, 2,
                -2.0, -2.0));
            list.Add(vdraw.CreateLine(-2.0, 2,
                2.0, 2));
            list.Add(vdraw.CreateLine(-2.0, -2.0,
                2.0, -2));
            list.Add(vdraw.CreateLine(2.0, 2,
                2.0, -2.0));
            list.Add(vdraw.CreateLine(2.0, 0,
                6.0, 0));
            return list;
        }

        public override PolygonD RectBound
        {
            get
            {
                PolygonD poly = new PolygonD();
                if (this.Pipe != null)
                {
                    double pipeOffset = 0;
                    // pipeOffset receives the accessory's distance along the returned segment,
                    // used to centre the 12-unit span on it.
                    LineD line = this.Pipe.LineAt(this.Offset, out pipeOffset);
                    LineD line1 = new LineD(line.Interpolate_Abs(pipeOffset - 6.0 * Accessory.UnitSize),
                        line.Interpolate_Abs(pipeOffset + 6.0 * Accessory.UnitSize));
                    PointD pt = this.Pipe.PointAt(this.Offset);
                    // Rotation turns the span about the accessory's point; the pipe angle is
                    // already in the segment's direction.
                    line1 = line1.RotateAt(DALSARIO.Geometry.XMath.Deg2Rad(this.Rotation), pt);
                    // Offsets -2 and 3 give a band 5 units wide; the block itself runs from y =
                    // -3.5 at the arrowhead to y = 2 at the box top.
                    LineD l1 = line1.ParallelLine(-2.0 * Accessory.UnitSize);
                    LineD l2 = line1.ParallelLine(3.0 * Accessory.UnitSize);
                    // Both sides are walked in opposite directions so the four corners form a
                    // closed, non-crossing outline.
                    poly.Add(l1.StartPoint);
                    poly.Add(l1.EndPoint);
                    poly.Add(l2.EndPoint);
                    poly.Add(l2.StartPoint);
                }
                return poly;
            }
        }
    }
}
