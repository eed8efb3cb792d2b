/*
 * Draws a pressure control valve on a pipe as a cached CAD block, and reports the outline it
 * covers. The symbol is a horizontal line broken by a short vertical bar at x = -1, two crossing
 * diagonals and a taller bar at x = 2. Together these shapes form a bow-tie between x = -1 and x =
 * 2. Draw creates the block only if the document lacks one of this name, and places an insert only
 * when Pipe is set. The insert goes at the pipe point at Offset, turned by the pipe's local angle
 * plus Rotation. DrawLongSec gives the same six segments in unscaled units, and RectBound gives a
 * rotated rectangle 12 units long and 4 units wide.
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

namespace DALSARIO.LoopWin.Data
{
    [Description("Pressure Control Valve"),]
    public class PressureControlValve : Accessory
    {
        public PressureControlValve(Project proj) : base(proj)
        {
        }

        public PressureControlValve(Project proj, string pipeMark, double rotation, double offset)
            : base(proj, pipeMark, rotation, offset)
        {
        }

        /// <summary>
        /// Key under which the block is stored and found in the document; every
        /// PressureControlValve shares one block per document.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_PressureControlValve_Accessory";
        public override void Draw(vdDocument document, string layerName)
        {
            // The block is looked up first, so its shapes are built only once per document. Later
            // calls reuse them, along with the layer chosen when they were first built.
            vdBlock block = document.Blocks.FindName(BlockName);

            if (block == null)
            {
                // Every shape added below takes its colour ByBlock, so the pen colour comes from
                // each insert and not from the block.
                block = document.Blocks.Add(BlockName);

                #region 本地坐标
                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The left run of the pipe line stops at x = -1, where the short bar starts, and
                // leaves the valve body open.
                line.StartPoint = new gPoint(-6 * UnitSize, 0);
                line.EndPoint = new gPoint(-1 * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The short bar at x = -1 spans y = ±1 and closes the narrow end of the bow-tie.
                line.StartPoint = new gPoint(-1 * UnitSize, 1 * UnitSize);
                line.EndPoint = new gPoint(-1 * UnitSize, -1 * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // This diagonal and the next one cross at x = 0.5, y = 0. They open from a height
                // of ±1 at x = -1 to ±2 at x = 2.
                line.StartPoint = new gPoint(-1 * UnitSize, 1 * UnitSize);
                line.EndPoint = new gPoint(2 * UnitSize, -2 * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-1 * UnitSize, -1 * UnitSize);
                line.EndPoint = new gPoint(2 * UnitSize, 2 * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The bar at x = 2 spans y = ±2, twice the height of the left bar, and closes the
                // wide end.
                line.StartPoint = new gPoint(2 * UnitSize, 2 * UnitSize);
                line.EndPoint = new gPoint(2 * UnitSize, -2 * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The pipe line resumes on the right from x = 2 to x = 6, giving the symbol the
                // same ±6 overall length as the bound.
                line.StartPoint = new gPoint(2 * UnitSize, 0);
                line.EndPoint = new gPoint(6 * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                #endregion
            }

            //设置插入点
            if (Pipe != null)
            {
                // Each call with a non-null Pipe adds a new insert to the active layout. When Pipe
                // is null the block is still built but nothing is placed.
                Point3D p = Pipe.Point3DAt(this.Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();
                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(p.X, p.Y, p.Z);
                // The pipe's angle at Offset and Rotation are added in degrees and then converted:
                // 45 + 180 gives 225°, about 3.927 rad.
                insert.Rotation = DALSARIO.Geometry.XMath.Deg2Rad(Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Mirrors the block's six segments one for one, with coordinates in plain units rather
        /// than multiples of UnitSize.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>() {
                vdraw.CreateLine(-6, 0, -1, 0),
                vdraw.CreateLine(-1, 1, -1, -1),
                vdraw.CreateLine(-1, 1, 2, -2),
                vdraw.CreateLine(-1, -1, 2, 2),
                vdraw.CreateLine(2, 2, 2, -2),
                vdraw.CreateLine(2, 0, 6, 0),
            };
        }

        /// <summary>
        /// The outline is a rotated rectangle that follows the pipe, with corners listed in
        /// perimeter order.
        /// </summary>
        public override PolygonD RectBound
        {
            get
            {
                PolygonD pts = new PolygonD();
                if (Pipe != null)
                {
                    LineD ld1 = Pipe.LineAt(Offset, out double centerOffset);
                    // The segment runs 6 units either side of the accessory's position on the pipe
                    // line, 12 units long in total.
                    LineD ld2 = new LineD(ld1.Interpolate_Abs(centerOffset - 6 * UnitSize), ld1.Interpolate_Abs(centerOffset + 6 * UnitSize));
                    PointD center = Pipe.PointAt(Offset);
                    ld2 = ld2.RotateAt(DALSARIO.Geometry.XMath.Deg2Rad(Rotation), center);

                    // Offsets of -2 and +2 give a band 4 units wide, centred on the rotated
                    // segment, matching the ±2 height of the right-hand bar.
                    LineD ld3 = ld2.ParallelLine(-2 * UnitSize);
                    LineD ld4 = ld2.ParallelLine(2 * UnitSize);

                    // The order start, end, end, start walks the two parallels in opposite
                    // directions, so the rectangle is not self-intersecting.
                    pts.Add(ld3.StartPoint);
                    pts.Add(ld3.EndPoint);
                    pts.Add(ld4.EndPoint);
                    pts.Add(ld4.StartPoint);
                }

                // When Pipe is null the polygon is empty.
                return pts;
            }
        }
    }
}
