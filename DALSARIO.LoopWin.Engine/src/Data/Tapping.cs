/*
 * Draws a tapping mark on a pipe as a cached CAD block, and reports the outline it covers. The
 * symbol is a 12-unit pipe line with a vertical stem rising 3 units from the origin. A circle of
 * radius 1.5 sits on top of the stem, labelled "T". Draw builds the block once per document and,
 * when Pipe is set, inserts it at the pipe point at Offset, turned by the pipe angle there plus
 * Rotation. DrawLongSec returns the same four shapes in unscaled units, and RectBound gives a
 * rectangle lying wholly to one side of the pipe line.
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
    [Description("Tapping"),]
    public class Tapping : Accessory
    {
        public Tapping(Project proj) : base(proj)
        {
        }

        public Tapping(Project proj, string pipeMark, double rotation, double offset)
            : base(proj, pipeMark, rotation, offset)
        {
        }

        /// <summary>
        /// Every Tapping in a document shares the one block stored under this name.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_Tapping_Accessory";
        public override void Draw(vdDocument document, string layerName)
        {
            // If the block already exists, the shapes below are skipped. Its layer therefore stays
            // as set by the call that first built it.
            vdBlock block = document.Blocks.FindName(BlockName);

            if (block == null)
            {
                block = document.Blocks.Add(BlockName);

                #region 本地坐标
                vdLine line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-6 * UnitSize, 0);
                line.EndPoint = new gPoint(6 * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The stem runs from the pipe line at y = 0 up to y = 3, where the circle's lowest
                // point lies.
                line.StartPoint = new gPoint(0, 3 * UnitSize);
                line.EndPoint = new gPoint(0, 0);
                line.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);

                vdCircle circle = new vdCircle();
                circle.SetUnRegisterDocument(document);
                circle.setDocumentDefaults();
                // A centre of 4.5 with radius 1.5 makes the circle span y = 3..6, touching the
                // stem's top end.
                circle.Center = new gPoint(0, 4.5 * UnitSize);
                circle.Radius = 1.5 * UnitSize;
                circle.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                circle.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(circle);

                vdText vdText = new vdText();
                vdText.SetUnRegisterDocument(document);
                vdText.setDocumentDefaults();
                // The left-justified, vertically centred text starts at the circle's centre, so
                // the "T" begins in the middle of the circle.
                vdText.InsertionPoint = new gPoint(0, 4.5 * UnitSize);
                vdText.Height = 2 * UnitSize;
                vdText.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorLeft;
                vdText.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerCen;
                vdText.PenColor = new vdColor(vdColor.ColorType.ByBlock);
                vdText.Layer = document.Layers.FindName(layerName);
                vdText.TextString = "T";
                block.Entities.AddItem(vdText);
                #endregion
            }

            //设置插入点
            if (Pipe != null)
            {
                Point3D p = Pipe.Point3DAt(this.Offset);
                vdInsert insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();
                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(p.X, p.Y, p.Z);
                // The angles are degrees until converted: a pipe angle of 0 with Rotation 180
                // gives π rad, so the stem and circle point to the other side.
                insert.Rotation = DALSARIO.Geometry.XMath.Deg2Rad(Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// Repeats the block's line, stem, circle and text with unscaled numbers, for example a
        /// circle centre of 4.5 rather than 4.5 * UnitSize.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>() {
                vdraw.CreateLine(-6, 0, 6, 0),
                vdraw.CreateLine(0, 3, 0, 0),
                vdraw.CreateCircle(new PointD(0, 4.5), 1.5),
                vdraw.CreateText("T", 0, 4.5, 2),
            };
        }

        /// <summary>
        /// Each corner is computed again on every read from Pipe, Offset and Rotation; when Pipe is
        /// null the polygon is empty.
        /// </summary>
        public override PolygonD RectBound
        {
            get
            {
                PolygonD pts = new PolygonD();
                if (Pipe != null)
                {
                    LineD ld1 = Pipe.LineAt(Offset, out double centerOffset);
                    // The base segment spans 6 units either side of the accessory's position along
                    // the pipe line.
                    LineD ld2 = new LineD(ld1.Interpolate_Abs(centerOffset - 6 * UnitSize), ld1.Interpolate_Abs(centerOffset + 6 * UnitSize));
                    PointD center = Pipe.PointAt(Offset);
                    ld2 = ld2.RotateAt(DALSARIO.Geometry.XMath.Deg2Rad(Rotation), center);

                    // Offsets of -6 and 0 put one edge on the rotated segment and the other 6
                    // units away. This gives the same height as the block's stem and circle, y =
                    // 0..6, and the rectangle does not straddle the pipe.
                    LineD ld3 = ld2.ParallelLine(-6 * UnitSize);
                    LineD ld4 = ld2.ParallelLine(0);

                    // Corners are added start, end, end, start, so they trace the rectangle's edge
                    // in order.
                    pts.Add(ld3.StartPoint);
                    pts.Add(ld3.EndPoint);
                    pts.Add(ld4.EndPoint);
                    pts.Add(ld4.StartPoint);
                }

                return pts;
            }
        }
    }
}
