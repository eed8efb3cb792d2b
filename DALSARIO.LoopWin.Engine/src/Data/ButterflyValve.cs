/*
 * Draws a butterfly valve as a reusable CAD block placed on a pipe, and reports the outline it
 * covers. Draw builds the block once per document, from a 12-unit horizontal line, a short
 * vertical tick and the text "BF". It then inserts that block at the accessory's Offset along
 * Pipe, turned by the pipe's angle there plus Rotation. DrawLongSec returns the same shapes in
 * unscaled units, and RectBound gives a rotated four-corner outline around the symbol's position.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DALSARIO.LoopWin;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;

namespace DALSARIO.LoopWin.Data
{
    [Description("Butterfly Valve"),]
    public class ButterflyValve : Accessory
    {
        public ButterflyValve(Project proj) : base(proj)
        {
        }

        public ButterflyValve(Project proj, string pipeMark, double rotation, double offset)
            : base(proj, pipeMark, rotation, offset)
        {
        }

        /// <summary>
        /// Per-document lookup key for the shared block; the Project.ProjExt prefix makes it
        /// specific to that project extension.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_ButterflyValve_Accessory";
        public override void Draw(vdDocument document, string layerName)
        {
            // The block is reused if a block of this name already exists. Its shapes and layer
            // therefore come from the first Draw call in that document, and later calls with
            // another layerName do not change them.
            vdBlock block = document.Blocks.FindName(BlockName);

            if (block == null)
            {
                block = document.Blocks.Add(BlockName);

                #region 本地坐标
                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // Spans x = -6..+6 units, centred on the block origin, so the origin lands exactly
                // on the pipe point at Offset.
                line.StartPoint = new gPoint(-6 * UnitSize, 0);
                line.EndPoint = new gPoint(6 * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The vertical tick runs from +2 down to -1 units, crossing the horizontal line at
                // the origin.
                line.StartPoint = new gPoint(0, 2 * UnitSize);
                line.EndPoint = new gPoint(0, -1 * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                vdText vdText = new vdText();
                vdText.SetUnRegisterDocument(document);
                vdText.setDocumentDefaults();
                // The text starts at x = 0 with its baseline at y = -1, so the 2-unit-high "BF"
                // sits beside the lower part of the tick.
                vdText.InsertionPoint = new gPoint(0, -1 * UnitSize);
                vdText.Height = 2 * UnitSize;
                vdText.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorLeft;
                vdText.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerBaseLine;
                vdText.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                vdText.Layer = document.Layers.FindName(layerName);
                vdText.TextString = "BF";
                block.Entities.AddItem(vdText);
                #endregion
            }

            //设置插入点
            if (Pipe != null)
            {
                // Pipe being null skips only the insert; the block is still created. Each call
                // with a Pipe adds a new insert to the active layout, and nothing here removes
                // earlier ones.
                Point3D p = Pipe.Point3DAt(this.Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();
                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(p.X, p.Y, p.Z);
                // Both angles are in degrees and are summed before conversion: a pipe angle of 30
                // with Rotation 90 gives 120°, about 2.094 rad.
                insert.Rotation = DALSARIO.Geometry.XMath.Deg2Rad(Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Gives the same three shapes as the block, but with plain coordinates that are not
        /// multiplied by UnitSize.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>() {
                vdraw.CreateLine(-6, 0, 6, 0),
                vdraw.CreateLine(0, 2, 0, -1),
                vdraw.CreateText("BF", 0, -1, 2),
            };
        }
        public override PolygonD RectBound
        {
            get
            {
                PolygonD pts = new PolygonD();
                if (Pipe != null)
                {
                    LineD ld1 = Pipe.LineAt(Offset, out double centerOffset);
                    // Builds a 12-unit segment along the pipe line, from 6 units before to 6 units
                    // after the accessory's position on that line.
                    LineD ld2 = new LineD(ld1.Interpolate_Abs(centerOffset - 6 * UnitSize), ld1.Interpolate_Abs(centerOffset + 6 * UnitSize));
                    PointD center = Pipe.PointAt(Offset);
                    // Only Rotation is applied, because ld1 already follows the pipe's direction.
                    ld2 = ld2.RotateAt(DALSARIO.Geometry.XMath.Deg2Rad(Rotation), center);

                    // The offsets -2 and +3 make the band 5 units wide, and it is not centred on
                    // the pipe line.
                    LineD ld3 = ld2.ParallelLine(-2 * UnitSize);
                    LineD ld4 = ld2.ParallelLine(3 * UnitSize);

                    // The corners go start, end, end, start across the two parallels, so they
                    // trace the rectangle's edge without crossing it.
                    pts.Add(ld3.StartPoint);
                    pts.Add(ld3.EndPoint);
                    pts.Add(ld4.EndPoint);
                    pts.Add(ld4.StartPoint);
                }

                // When Pipe is null the polygon has no points.
                return pts;
            }
        }
    }
}
