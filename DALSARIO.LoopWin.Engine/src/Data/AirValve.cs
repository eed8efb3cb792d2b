/*
 * Air valve accessory: a horizontal line with a filled diamond standing on its midpoint. Draw
 * builds that symbol once per document as a named block, then inserts it at the valve's point on
 * the pipe, turned to the pipe direction plus Rotation. DrawLongSec returns the same shapes in
 * units for the base class to scale, and RectBound returns the 4U by 4U plan footprint, 2000 by
 * 2000 at UnitSize 500.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using System.Collections.Generic;
using System.ComponentModel;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.LoopWin.Data;

[Description("Air Valve")]
public class AirValve : Accessory
{
    /// <summary>
    /// All air valves share one block name, so every valve inserts the same block definition.
    /// </summary>
    public static readonly string BlockName = $"{Project.ProjExt}_AirValve_Accessory";
    public AirValve(Project proj) : base(proj)
    { }

    public AirValve(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset)
    {
    }

    public override void Draw(vdDocument document, string layerName)
    {
        vdBlock block = document.Blocks.FindName(BlockName);

        // first draw, create block
        if (block == null)
        {
            // A block already in the document is reused as it is, so its entities keep the layer
            // and colour given on the first draw.
            block = document.Blocks.Add(BlockName);
            // -2U,0 to 2U,0
            vdLine line = new vdLine();
            line.SetUnRegisterDocument(document);
            line.setDocumentDefaults();
            line.StartPoint = new gPoint(-2 * UnitSize, 0);
            line.EndPoint = new gPoint(2 * UnitSize, 0);
            line.PenColor = new vdColor(vdColor.ColorType.RedA);
            line.Layer = document.Layers.FindName(layerName);
            block.Entities.AddItem(line);

            // filled diamond from 0,0 to 0,4U
            vdPolyline poly = new vdPolyline();
            poly.SetUnRegisterDocument(document);
            poly.setDocumentDefaults();
            // Diamond vertices lie 2U (1000) to each side of the centre (0, 2U): the bottom point
            // is on the pipe line and the top is at 4U (2000).
            poly.VertexList.Add(new gPoint(0, 0));
            poly.VertexList.Add(new gPoint(-2 * UnitSize, 2 * UnitSize));
            poly.VertexList.Add(new gPoint(0, 4 * UnitSize));
            poly.VertexList.Add(new gPoint(2 * UnitSize, 2 * UnitSize));
            poly.Flag = VdConstPlineFlag.PlFlagCLOSE;
            poly.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
            poly.PenColor = new vdColor(vdColor.ColorType.RedA);
            poly.Layer = document.Layers.FindName(layerName);
            block.Entities.AddItem(poly);
        }

        // Without a pipe the block may still be created, but nothing is inserted.
        if (Pipe != null)
        {
            var pt = Pipe.Point3DAt(Offset);
            vdInsert insert = new vdInsert();
            insert.SetUnRegisterDocument(document);
            insert.setDocumentDefaults();
            insert.Block = block;
            insert.Layer = document.Layers.FindName(layerName);
            insert.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
            // The pipe angle at the offset plus the user rotation, both in degrees, converted to
            // radians for the insert.
            insert.Rotation = XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);
            document.ActiveLayOut.Entities.AddItem(insert);
        }
    }

    public override List<VGeometry> DrawLongSec(VDraw vdraw)
    {
        // These unit coordinates match the block shapes; the base DrawLongSec multiplies them by
        // UnitSize.
        var poly = vdraw.CreatePolygon(new[]{
            new PointD(0,0),new PointD(-2,2),new PointD(0,4),new PointD(2,2)
        });
        poly.Flag = PolylineFlagType.Closed;
        poly.HatchProperties.FillMode = VdConstFill.VdFillModeSolid;
        return new List<VGeometry>() {
            vdraw.CreateLine(new PointD(-2,0),new PointD(2,0)),
            poly
        };
    }
    public override PolygonD RectBound
    {
        get
        {
            var polygonD = new PolygonD();
            if (Pipe != null)
            {
                // Takes the pipe segment at Offset, together with the position off used to
                // interpolate along it.
                var line = Pipe.LineAt(Offset, out var off);
                // A 4U (2000) segment along the pipe, centred on the valve point, then turned by
                // Rotation about that point.
                LineD shortSIdeOfValve = new LineD(line.Interpolate_Abs(off - 2 * Accessory.UnitSize), line.Interpolate_Abs(off + 2 * Accessory.UnitSize));
                var basePt = Pipe.PointAt(Offset); // Abs is the start pt
                shortSIdeOfValve = shortSIdeOfValve.RotateAt(XMath.Deg2Rad(Rotation), basePt);
                // One copy is shifted by -4U and the other stays in place (shift 0), so the box
                // spans the diamond height. Corners are added start, end, end, start, so the four
                // points go round the rectangle without crossing.
                var shortSide1 = shortSIdeOfValve.ParallelLine(-4 * Accessory.UnitSize);
                var shortSide2 = shortSIdeOfValve.ParallelLine(0 * Accessory.UnitSize);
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
