/*
 * Places a pressure reducing valve symbol on a pipe drawing. Draw builds a named block of six
 * lines once per document, with sizes in multiples of UnitSize. When a pipe is attached, it
 * inserts the block at Offset along the pipe, turned to the pipe direction plus Rotation.
 * DrawLongSec returns the same lines in bare units. RectBound returns a four-corner strip along
 * the pipe, or an empty polygon when there is no pipe.
 */
using System.Collections.Generic;
using System.ComponentModel;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using VDraw = DALSARIO.VectorDrawUtilities.WinForm.VDraw;
using XMath = DALSARIO.Geometry.XMath;

namespace DALSARIO.LoopWin.Data
{
  [Description("Pressure Reducing Valve")]
  public class PressureReducingValve : Accessory
  {
    public PressureReducingValve(Project proj)
      : base(proj)
    { }

    public PressureReducingValve(Project proj, string pipeMark, double rotation, double offset)
      : base(proj, pipeMark, rotation, offset)
    { }

    /// <summary>
    /// One block per accessory type, named from Project.ProjExt, lets Draw find the block again in
    /// the document.
    /// </summary>
    public static readonly string BlockName = $"{Project.ProjExt}_PressureReducingValve_Accessory";

    public override void Draw(vdDocument document, string layerName)
    {
      // The block is built only on the first Draw in a document, and later calls reuse it. Changed
      // lines here don't reach a document that already has the block.
      vdBlock blk = document.Blocks.FindName(BlockName);
      if (blk == null)
      {
        blk = document.Blocks.Add(BlockName);

        vdLine line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        // The insertion point is the apex at the origin. The symbol reaches 4 UnitSize behind, 8
        // ahead and 2 to each side, mirroring the non return valve.
        line.StartPoint = new gPoint(-4 * UnitSize, 0);
        line.EndPoint = new gPoint(0, 0);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(0, 2 * UnitSize);
        line.EndPoint = new gPoint(0, -2 * UnitSize);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        // Two lines run from the apex to (4, 2) and (4, -2), and the next line closes them into a
        // triangle that opens forward.
        line.StartPoint = new gPoint(0, 0);
        line.EndPoint = new gPoint(4 * UnitSize, 2 * UnitSize);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(0, 0);
        line.EndPoint = new gPoint(4 * UnitSize, -2 * UnitSize);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(4 * UnitSize, 2 * UnitSize);
        line.EndPoint = new gPoint(4 * UnitSize, -2 * UnitSize);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(4 * UnitSize, 0);
        line.EndPoint = new gPoint(8 * UnitSize, 0);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);
      }

      // Without a pipe, the block is still created, but no insert is added.
      if (Pipe != null)
      {
        Point3D pt = Pipe.Point3DAt(Offset);
        vdInsert ins = new vdInsert();
        ins.SetUnRegisterDocument(document);
        ins.setDocumentDefaults();
        ins.Block = blk;
        ins.Layer = document.Layers.FindName(layerName);
        ins.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
        // Degrees are summed before conversion, so a pipe angle of 10 with Rotation 0 gives 10
        // degrees, about 0.1745 radians.
        ins.Rotation = XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);
        document.ActiveLayOut.Entities.AddItem(ins);
      }
    }

    /// <summary>
    /// This matches the block line for line, in bare units without UnitSize.
    /// </summary>
    public override List<VGeometry> DrawLongSec(VDraw vdraw)
    {
      return new List<VGeometry> {
        vdraw.CreateLine(-4, 0, 0, 0),
        vdraw.CreateLine(0, 2, 0, -2),
        vdraw.CreateLine(0, 0, 4, 2),
        vdraw.CreateLine(0, 0, 4, -2),
        vdraw.CreateLine(4, 2, 4, -2),
        vdraw.CreateLine(4, 0, 8, 0)
      };
    }

    public override PolygonD RectBound
    {
      get
      {
        PolygonD bound = new PolygonD();
        if (Pipe != null)
        {
          double offset;
          LineD line = Pipe.LineAt(Offset, out offset);
          // Takes the segment from 4 units behind to 8 ahead of the symbol's position, following
          // the off-centre shape. With offset 20 and UnitSize 1, it runs from 16 to 28.
          line = new LineD(line.Interpolate_Abs(offset - 4 * UnitSize), line.Interpolate_Abs(offset + 8 * UnitSize));
          PointD pt2 = Pipe.PointAt(Offset);
          // Only Rotation is applied because the segment already lies along the pipe, and the turn
          // is about the pipe point at Offset.
          line = line.RotateAt(XMath.Deg2Rad(Rotation), pt2);
          LineD line1 = line.ParallelLine(-2 * UnitSize);
          LineD line2 = line.ParallelLine(2 * UnitSize);
          // Corners go start and end of one line, then end and start of the other, so the outline
          // does not cross itself.
          bound.Add(line1.StartPoint);
          bound.Add(line1.EndPoint);
          bound.Add(line2.EndPoint);
          bound.Add(line2.StartPoint);
        }
        return bound;
      }
    }
  }
}
