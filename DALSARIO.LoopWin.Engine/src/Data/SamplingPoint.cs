/*
 * Draws a sampling point on a pipe as a bar across the pipe, a short stem and a circle holding
 * "S". Draw builds the shared VectorDraw block once per document and then places one insert of it
 * at Offset along Pipe, turned to follow the pipe. DrawLongSec returns the same shapes in raw
 * units through a VDraw. RectBound gives the outline the symbol takes up beside the pipe. Sizes in
 * Draw and RectBound scale with Accessory.UnitSize.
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
    [Description("Sampling Point")]
    public class SamplingPoint : Accessory
    {
        /// <summary>
        /// Block name unique to this accessory type within a document, so its block is not confused
        /// with other accessories' blocks.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_SamplingPoint_Accessory";

        public SamplingPoint(Project proj) : base(proj) { }

        public SamplingPoint(Project proj, string pipeMark, double rotation, double offset)
            : base(proj, pipeMark, rotation, offset)
        { }

        public override void Draw(vdDocument document, string layerName)
        {
            //只有块这个文件初次使用时才进行这个操作
            vdBlock block = document.Blocks.FindName(BlockName);
            // The block is built only if the lookup finds nothing, so its pieces are added once
            // per document.
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);

                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-6.0 * Accessory.UnitSize, 0);
                line.EndPoint = new gPoint(6.0 * Accessory.UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // Stem from the bar up to 3 units, where the circle's bottom sits.
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 3.0 * Accessory.UnitSize);
                line.EndPoint = new gPoint(0, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                // Radius 1.5 centred at 4.5 spans from 3 to 6 units above the bar.
                vdCircle circle = new vdCircle();
                circle.SetUnRegisterDocument(document);
                circle.setDocumentDefaults();
                circle.Center = new gPoint(0, 4.5 * Accessory.UnitSize);
                circle.Radius = 1.5 * Accessory.UnitSize;
                circle.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                circle.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(circle);

                // Letter centred on the circle's centre; 2 units tall fits inside the 3-unit
                // diameter.
                vdText text = new vdText();
                text.SetUnRegisterDocument(document);
                text.setDocumentDefaults();
                text.InsertionPoint = new gPoint(0, 4.5 * Accessory.UnitSize);
                text.Height = 2.0 * Accessory.UnitSize;
                text.HorJustify = VdConstHorJust.VdTextHorCenter;
                text.VerJustify = VdConstVerJust.VdTextVerCen;
                text.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                text.Layer = document.Layers.FindName(layerName);
                text.TextString = "S";
                block.Entities.AddItem(text);
            }
            // No pipe means no position, so nothing is inserted.
            if (this.Pipe != null)
            {
                DALSARIO.Geometry.Point3D point = this.Pipe.Point3DAt(this.Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();
                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(point.X, point.Y, point.Z);
                // Pipe angle plus Rotation in degrees, turned into radians for the insert.
                insert.Rotation = DALSARIO.Geometry.XMath.Deg2Rad(this.Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Plain-unit copy of the block's shapes, built as a list rather than added to a document.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            List<VGeometry> list = new List<VGeometry>();
            list.Add(vdraw.CreateLine(-6.0, 0, 6.0, 0));
            list.Add(vdraw.CreateLine(0, 3.0, 0, 0));
            list.Add(vdraw.CreateCircle(new PointD(0, 4.5), 1.5));
            list.Add(vdraw.CreateText("S", 0, 4.5, 2.0));
            return list;
        }

        public override PolygonD RectBound
        {
            get
            {
                PolygonD poly = new PolygonD();
                if (this.Pipe != null)
                {
                    // pipeOffset is filled by LineAt with the distance along the found segment.
                    double pipeOffset = 0;
                    LineD line = this.Pipe.LineAt(this.Offset, out pipeOffset);
                    LineD line1 = new LineD(line.Interpolate_Abs(pipeOffset - 6.0 * Accessory.UnitSize),
                        line.Interpolate_Abs(pipeOffset + 6.0 * Accessory.UnitSize));
                    PointD pt = this.Pipe.PointAt(this.Offset);
                    // Turns the 12-unit span about the accessory's point by Rotation alone.
                    line1 = line1.RotateAt(DALSARIO.Geometry.XMath.Deg2Rad(this.Rotation), pt);
                    // Offsets -6 and 0 give a 6-unit band, the symbol's height above the bar.
                    LineD l1 = line1.ParallelLine(-6.0 * Accessory.UnitSize);
                    LineD l2 = line1.ParallelLine(0.0 * Accessory.UnitSize);
                    // Corner order start, end, end, start keeps the outline from crossing itself.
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
