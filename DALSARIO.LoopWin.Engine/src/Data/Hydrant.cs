/*
 * Draws a hydrant fitting on a pipe as a bar across the pipe, a short stem and a circle holding
 * "H". Draw builds the shared VectorDraw block once per document and then places one insert of it
 * at Offset along Pipe, turned to follow the pipe. DrawLongSec returns the same shapes in raw
 * units through a VDraw. RectBound gives the four-corner outline the symbol takes up beside the
 * pipe. Sizes in Draw and RectBound scale with Accessory.UnitSize.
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
using VectorDraw.Professional.Constants;
namespace DALSARIO.LoopWin.Data
{
    [Description("Hydrant")]
    public class Hydrant : Accessory
    {
        /// <summary>
        /// Key of the block in a document's block table; every Hydrant drawn into the same document
        /// shares the one block found by this name.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_Hydrant_Accessory";

        public Hydrant(Project proj) : base(proj) { }

        public Hydrant(Project proj, string pipeMark, double rotation, double offset)
            : base(proj, pipeMark, rotation, offset)
        { }

        public override void Draw(vdDocument document, string layerName)
        {
            //只有块这个文件初次使用时才进行这个操作
            vdBlock block = document.Blocks.FindName(BlockName);
            // Null means no earlier call built the block in this document, so its geometry is made
            // now; later calls go straight to placing an insert.
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);

                // Bar from -6 to +6 units on the block's x axis, the axis the insert rotation
                // lines up with the pipe.
                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-6.0 * Accessory.UnitSize, 0);
                line.EndPoint = new gPoint(6.0 * Accessory.UnitSize, 0);
                // ByBlock lets each piece take its colour from the insert that references the
                // block.
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 3.0 * Accessory.UnitSize);
                line.EndPoint = new gPoint(0, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // Centre 4.5 up with radius 1.5 puts the circle's bottom at 3, the stem's top, and
                // its top at 6 units.
                vdCircle circle = new vdCircle();
                circle.SetUnRegisterDocument(document);
                circle.setDocumentDefaults();
                circle.Center = new gPoint(0, 4.5 * Accessory.UnitSize);
                circle.Radius = 1.5 * Accessory.UnitSize;
                circle.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                circle.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(circle);

                vdText text = new vdText();
                text.SetUnRegisterDocument(document);
                text.setDocumentDefaults();
                text.InsertionPoint = new gPoint(0, 4.5 * Accessory.UnitSize);
                text.Height = 2.0 * Accessory.UnitSize;
                text.HorJustify = VdConstHorJust.VdTextHorCenter;
                text.VerJustify = VdConstVerJust.VdTextVerCen;
                text.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                text.Layer = document.Layers.FindName(layerName);
                text.TextString = "H";
                block.Entities.AddItem(text);
            }
            // With no pipe there is no point or angle, so the block exists but nothing is placed.
            if (this.Pipe != null)
            {
                DALSARIO.Geometry.Point3D point = this.Pipe.Point3DAt(this.Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();
                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(point.X, point.Y, point.Z);
                // Pipe angle at the offset plus Rotation, both in degrees; e.g. 30 + 90 = 120
                // degrees becomes about 2.094 radians.
                insert.Rotation = DALSARIO.Geometry.XMath.Deg2Rad(this.Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Same shapes as the block in plain units without UnitSize, returned for the caller to
        /// place; nothing is added to a document.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            List<VGeometry> list = new List<VGeometry>();
            list.Add(vdraw.CreateLine(-6.0, 0, 6.0, 0));
            list.Add(vdraw.CreateLine(0, 3.0, 0, 0));
            list.Add(vdraw.CreateCircle(new PointD(0, 4.5), 1.5));
            list.Add(vdraw.CreateText("H", 0, 4.5, 2.0));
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
                    LineD line = this.Pipe.LineAt(this.Offset, out pipeOffset);
                    // A 12-unit segment centred on the accessory's position, laid along the pipe
                    // segment found at Offset.
                    LineD line1 = new LineD(line.Interpolate_Abs(pipeOffset - 6.0 * Accessory.UnitSize),
                        line.Interpolate_Abs(pipeOffset + 6.0 * Accessory.UnitSize));
                    PointD pt = this.Pipe.PointAt(this.Offset);
                    // Only Rotation is applied, about the accessory's point, because line1 already
                    // follows the pipe.
                    line1 = line1.RotateAt(DALSARIO.Geometry.XMath.Deg2Rad(this.Rotation), pt);
                    // Offsets -6 and 0 make a band 6 units wide, the symbol's height; with
                    // UnitSize 2 it is 24 by 12.
                    LineD l1 = line1.ParallelLine(-6.0 * Accessory.UnitSize);
                    LineD l2 = line1.ParallelLine(0.0 * Accessory.UnitSize);
                    // Start, end, end, start order traces the rectangle without crossing.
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
