/*
 * Capped end accessory: a short bar across the pipe, with two ticks and a stem 6U long in the pipe
 * direction. It builds its block once per document and inserts it at the pipe point for Offset,
 * turned by the pipe angle plus Rotation. It also returns the same lines in units for long
 * sections. Its footprint is a rectangle 6U long and 4U wide, which at UnitSize 500 is 3000 by
 * 2000.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using System.Collections.Generic;
using System.ComponentModel;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.LoopWin.Data;

[Description("Capped End")]
public class CappedEnd : Accessory
{
    /// <summary>
    /// All capped ends share one block name, so each insert reuses the same definition.
    /// </summary>
    public static readonly string BlockName = $"{Project.ProjExt}_CappedEnd_Accessory";
    public CappedEnd(Project proj) : base(proj)
    { }

    public CappedEnd(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset)
    {
    }

    public override void Draw(vdDocument document, string layerName)
    {
        vdBlock block = document.Blocks.FindName(BlockName);
        // The block is built only on the first draw in a document; later draws reuse it with the
        // layer and colour given then.
        if (block == null)
        {
            block = document.Blocks.Add(BlockName);
            // 0,-2U to 0,2U
            vdLine line = new vdLine();
            line.SetUnRegisterDocument(document);
            line.setDocumentDefaults();
            // Cross bar on x = 0, from -2U to 2U, which is -1000 to 1000.
            line.StartPoint = new gPoint(0, -2 * UnitSize);
            line.EndPoint = new gPoint(0, 2 * UnitSize);
            line.PenColor = new vdColor(vdColor.ColorType.RedA);
            line.Layer = document.Layers.FindName(layerName);
            block.Entities.AddItem(line);
            // 0,2U to 2U,2U
            line = new vdLine();
            line.SetUnRegisterDocument(document);
            line.setDocumentDefaults();
            // Tick along +x from the top of the bar, 2U (1000) long.
            line.StartPoint = new gPoint(0, 2 * UnitSize);
            line.EndPoint = new gPoint(2 * UnitSize, 2 * UnitSize);
            line.PenColor = new vdColor(vdColor.ColorType.RedA);
            line.Layer = document.Layers.FindName(layerName);
            block.Entities.AddItem(line);
            // 0,0 to 6U,0
            line = new vdLine();
            line.SetUnRegisterDocument(document);
            line.setDocumentDefaults();
            // Stem from the origin along +x, 6U (3000) long, which sets the length of RectBound.
            line.StartPoint = new gPoint(0, 0);
            line.EndPoint = new gPoint(6 * UnitSize, 0);
            line.PenColor = new vdColor(vdColor.ColorType.RedA);
            line.Layer = document.Layers.FindName(layerName);
            block.Entities.AddItem(line);
            // 0,-2U to 2U,-2U
            line = new vdLine();
            line.SetUnRegisterDocument(document);
            line.setDocumentDefaults();
            // Tick from the bottom of the bar, matching the top one.
            line.StartPoint = new gPoint(0, -2 * UnitSize);
            line.EndPoint = new gPoint(2 * UnitSize, -2 * UnitSize);
            line.PenColor = new vdColor(vdColor.ColorType.RedA);
            line.Layer = document.Layers.FindName(layerName);
            block.Entities.AddItem(line);
        }

        // do not draw if pipe not found
        if (Pipe != null)
        {
            // Nothing is inserted when the pipe mark matches no pipe; the block definition is kept
            // either way.
            var pt = Pipe.Point3DAt(Offset);
            vdInsert insert = new vdInsert();
            insert.SetUnRegisterDocument(document);
            insert.setDocumentDefaults();
            insert.Block = block;
            insert.Layer = document.Layers.FindName(layerName);
            insert.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
            // The pipe angle at the offset plus the user rotation, both in degrees, converted to
            // radians.
            insert.Rotation = XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);
            document.ActiveLayOut.Entities.AddItem(insert);
        }
    }

    public override List<VGeometry> DrawLongSec(VDraw vdraw)
    {
        // The same four lines as the block, in units; the base DrawLongSec scales them by
        // UnitSize.
        return new List<VGeometry>() {
            vdraw.CreateLine(new PointD(0,-2),new PointD(0,2)),
            vdraw.CreateLine(new PointD(0,2),new PointD(2,2)),
            vdraw.CreateLine(new PointD(0,0),new PointD(6,0)),
            vdraw.CreateLine(new PointD(0,-2),new PointD(2,-2))
        };
    }
    public override PolygonD RectBound
    {
        get
        {
            var polygonD = new PolygonD();
            if (Pipe != null)
            {
                var line = Pipe.LineAt(Offset, out var off);
                // Starts at the cap point and runs 6U forward along the pipe, unlike the air
                // valve's, which is centred. It is then rotated by Rotation about the pipe point
                // at Offset.
                LineD shortSIdeOfCappedEnd = new LineD(line.Interpolate_Abs(off), line.Interpolate_Abs(off + 6 * UnitSize));
                var basePt = Pipe.PointAt(Offset); // Abs is the start pt
                shortSIdeOfCappedEnd = shortSIdeOfCappedEnd.RotateAt(XMath.Deg2Rad(Rotation), basePt);
                // Copies shifted by -2U and +2U match the bar ends and give a 6U by 4U rectangle;
                // adding the corners start, end, end, start keeps the outline from crossing.
                var shortSide1 = shortSIdeOfCappedEnd.ParallelLine(-2 * Accessory.UnitSize);
                var shortSide2 = shortSIdeOfCappedEnd.ParallelLine(2 * Accessory.UnitSize);
                polygonD.Add(shortSide1.StartPoint);
                polygonD.Add(shortSide1.EndPoint);
                polygonD.Add(shortSide2.EndPoint);
                polygonD.Add(shortSide2.StartPoint);
            }
            // The polygon is empty when the pipe is not found.
            return polygonD;
        }
    }
}
