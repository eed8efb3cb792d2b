/*
 * Draws a scour valve accessory as a block symbol shared by every instance in a document, placed
 * on its pipe, and reports a rectangle around that symbol. Draw creates the eight-line block only
 * when the document does not yet hold it. It then, if Pipe is set, adds an insert at the 3D point
 * Offset along the pipe, rotated by the pipe's angle there plus Rotation. DrawLongSec returns the
 * same eight lines without the UnitSize factor. RectBound derives a rectangle twelve UnitSize wide
 * and eight high from the pipe segment, or an empty polygon when there is no pipe.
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
    /// <summary>
    /// 排泥阀附件
    /// </summary>
    [Description("Scour Valve")]
    public class ScourValve : Accessory
    {
        #region 构造函数

        /// <summary>
        /// 保留以确保可以创建对象
        /// </summary>
        public ScourValve(Project proj) : base(proj)
        {
        }

        public ScourValve(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset)
        {
        }

        #endregion

        /// <summary>
        /// The key Draw uses to find or create the shared block. Renaming it leaves any block
        /// stored under the old name unused and makes Draw build a new one.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_ScourValve_Accessory";

        #region IDrawFigure 接口方法
        public override void Draw(vdDocument document, string layerName)
        {
            //获取附件块
            var block = document.Blocks.FindName(BlockName);
            // The block is built once per document, so the layerName and UnitSize of that first
            // call stay in its entities. Later calls with another layer still reuse it and only
            // set the insert's layer.
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);
                var line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The base line spans x=-6 to 6 on y=0, wider than every other part, and sets the
                // width RectBound uses.
                line.StartPoint = new gPoint(-6d * UnitSize, 0);
                line.EndPoint = new gPoint(6d * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // Above the base the symbol stacks downward from a bar at y=8, a stem to a bar at
                // y=6, crossed diagonals to a bar at y=2, and a stem to the base. All values are
                // times UnitSize.
                line.StartPoint = new gPoint(-2d * UnitSize, 8d * UnitSize);
                line.EndPoint = new gPoint(2d * UnitSize, 8d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 8d * UnitSize);
                line.EndPoint = new gPoint(0, 6d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2d * UnitSize, 6d * UnitSize);
                line.EndPoint = new gPoint(2d * UnitSize, 6d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2d * UnitSize, 6d * UnitSize);
                line.EndPoint = new gPoint(2d * UnitSize, 2d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(2d * UnitSize, 6d * UnitSize);
                line.EndPoint = new gPoint(-2d * UnitSize, 2d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2d * UnitSize, 2d * UnitSize);
                line.EndPoint = new gPoint(2d * UnitSize, 2d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // The last stem ends at the block origin, which Draw places on the pipe point, so
                // the symbol stands on the pipe.
                line.StartPoint = new gPoint(0, 2d * UnitSize);
                line.EndPoint = new gPoint(0, 0);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
            }
            if (this.Pipe != null)
            {
                var pt = this.Pipe.Point3DAt(this.Offset);
                var insert = new vdInsert();
                insert.SetUnRegisterDocument(document);
                insert.setDocumentDefaults();
                insert.Block = block;
                insert.Layer = document.Layers.FindName(layerName);
                insert.InsertionPoint = new gPoint(pt.X, pt.Y, pt.Z);
                // Both angles are in degrees and summed before conversion; e.g. a pipe heading 90°
                // with Rotation 0 gives 90°, so the symbol's base follows the pipe.
                insert.Rotation = XMath.Deg2Rad(this.Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// These eight lines match the block in Draw line for line, without UnitSize. A change to
        /// the symbol's shape has to be made in both places.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>()
            {
                vdraw.CreateLine(-6d, 0, 6d, 0),
                vdraw.CreateLine(-2d, 8d, 2d, 8d),
                vdraw.CreateLine(0, 8d, 0, 6d),
                vdraw.CreateLine(-2d, 6d, 2d, 6d),
                vdraw.CreateLine(-2d, 6d, 2d, 2d),
                vdraw.CreateLine(2d, 6d, -2d, 2d),
                vdraw.CreateLine(-2d, 2d, 2d, 2d),
                vdraw.CreateLine(0, 2d, 0, 0)
            };
        }

        public override PolygonD RectBound
        {
            get
            {
                var poly = new PolygonD();
                if (this.Pipe != null)
                {
                    var line = this.Pipe.LineAt(this.Offset, out double d);
                    // The bound's base is 6 UnitSize either side of distance d on the pipe
                    // segment, matching the block's base line; e.g. d = 20 and UnitSize 0.5 gives
                    // 17 to 23.
                    var m = new LineD(line.Interpolate_Abs(d - 6d * UnitSize), line.Interpolate_Abs(d + 6d * UnitSize));
                    var pt = this.Pipe.PointAt(this.Offset);
                    m = m.RotateAt(XMath.Deg2Rad(this.Rotation), pt);
                    //上侧平行线
                    var l2 = m.ParallelLine(-8 * UnitSize);
                    //下侧平行线
                    var l3 = m.ParallelLine(0);
                    // Corners are added start, end, end, start so the outline does not cross
                    // itself.
                    poly.Add(l2.StartPoint);
                    poly.Add(l2.EndPoint);
                    poly.Add(l3.EndPoint);
                    poly.Add(l3.StartPoint);
                }
                // The polygon has no points when Pipe is null, matching Draw placing nothing in
                // that case.
                return poly;
            }
        }
        #endregion
    }
}
