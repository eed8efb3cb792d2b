/*
 * Places a flow meter bypass symbol on a pipe drawing. Draw builds a named block of six lines once
 * per document, with sizes in multiples of UnitSize. When a pipe is attached, it inserts the block
 * at Offset along the pipe, turned to the pipe direction plus Rotation. DrawLongSec returns the
 * same lines in bare units. RectBound returns a four-corner strip along the pipe, or an empty
 * polygon when there is no pipe.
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
  [Description("Flow Meter Bypass")]
  public class FlowMeterBypass : Accessory
  {
    public FlowMeterBypass(Project proj)
      : base(proj)
    { }

    public FlowMeterBypass(Project proj, string pipeMark, double rotation, double offset)
      : base(proj, pipeMark, rotation, offset)
    { }

    /// <summary>
    /// The name joins Project.ProjExt with the accessory type, so each type gets its own block and
    /// Draw can find it again by name.
    /// </summary>
    public static readonly string BlockName = $"{Project.ProjExt}_FlowMeterBypass_Accessory";

    public override void Draw(vdDocument document, string layerName)
    {
      // The lines are built only the first time a document draws this accessory, and later calls
      // reuse the stored block. A document that already holds the block keeps its old geometry
      // even if the lines below change.
      vdBlock blk = document.Blocks.FindName(BlockName);
      if (blk == null)
      {
        blk = document.Blocks.Add(BlockName);

        vdLine line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        // Coordinates are multiples of UnitSize around the insertion point, which is the symbol's
        // middle. With UnitSize 0.5, this main line runs from -3 to 3 along the pipe.
        line.StartPoint = new gPoint(-6 * UnitSize, 0);
        line.EndPoint = new gPoint(6 * UnitSize, 0);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(-5 * UnitSize, 2 * UnitSize);
        line.EndPoint = new gPoint(5 * UnitSize, 2 * UnitSize);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(-5 * UnitSize, 2 * UnitSize);
        line.EndPoint = new gPoint(-5 * UnitSize, 0);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(5 * UnitSize, 2 * UnitSize);
        line.EndPoint = new gPoint(5 * UnitSize, 0);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(-4 * UnitSize, 1 * UnitSize);
        line.EndPoint = new gPoint(-4 * UnitSize, -1 * UnitSize);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);

        line = new vdLine();
        line.SetUnRegisterDocument(document);
        line.setDocumentDefaults();
        line.StartPoint = new gPoint(4 * UnitSize, 3 * UnitSize);
        line.EndPoint = new gPoint(4 * UnitSize, 1 * UnitSize);
        line.PenColor = new vdColor(vdColor.ColorType.ByLayer);
        line.Layer = document.Layers.FindName(layerName);
        blk.Entities.AddItem(line);
      }

      // Without a pipe, the block is still created, but nothing is placed in the layout.
      if (Pipe != null)
      {
        Point3D pt = Pipe.Point3DAt(Offset);
        vdInsert ins = new vdInsert();
        ins.SetUnRegisterDocument(document);
        ins.setDocumentDefaults();
        ins.Block = blk;
        ins.Layer = document.Layers.FindName(layerName);
        ins.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
        // Rotation is in degrees and is added to the pipe angle at Offset before conversion. A
        // pipe at 30 degrees with Rotation 90 gives 120 degrees, about 2.094 radians.
        ins.Rotation = XMath.Deg2Rad(Pipe.LineAngleAt(Offset) + Rotation);
        document.ActiveLayOut.Entities.AddItem(ins);
      }
    }

    /// <summary>
    /// These are the same six lines as the block, in plain units with no UnitSize factor.
    /// </summary>
    public override List<VGeometry> DrawLongSec(VDraw vdraw)
    {
      return new List<VGeometry> {
        vdraw.CreateLine(-6, 0, 6, 0),
        vdraw.CreateLine(-5, 2, 5, 2),
        vdraw.CreateLine(-5, 2, -5, 0),
        vdraw.CreateLine(5, 2, 5, 0),
        vdraw.CreateLine(-4, 1, -4, -1),
        vdraw.CreateLine(4, 3, 4, 1)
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
          // Cuts the pipe segment down to the symbol's 12-unit length, centred on its position.
          // With offset 10 and UnitSize 1, it spans 4 to 16 along the segment.
          line = new LineD(line.Interpolate_Abs(offset - 6 * UnitSize), line.Interpolate_Abs(offset + 6 * UnitSize));
          PointD pt2 = Pipe.PointAt(Offset);
          // The segment already follows the pipe, so only Rotation is applied, about the pipe
          // point at Offset.
          line = line.RotateAt(XMath.Deg2Rad(Rotation), pt2);
          LineD line1 = line.ParallelLine(-2 * UnitSize);
          LineD line2 = line.ParallelLine(0);
          // Corners go start and end of one line, then end and start of the other, so the outline
          // runs round the strip without crossing itself.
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
