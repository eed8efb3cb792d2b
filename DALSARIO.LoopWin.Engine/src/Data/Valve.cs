/*
 * Draws a valve accessory as a block symbol shared by every instance in a document, placed on its
 * pipe, and reports the area it covers. Draw builds a six-line block the first time the document
 * lacks it and inserts it at the pipe point at Offset, turned by the pipe's angle plus Rotation.
 * DrawLongSec repeats the shape without the UnitSize factor. RectBound builds a rectangle centred
 * on the pipe. With no Pipe, Draw adds no insert and RectBound returns an empty polygon.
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
    /// 阀门附件
    /// </summary>
    [Description("Valve")]
    public class Valve : Accessory
    {
        #region 构造函数

        /// <summary>
        /// 保留以确保可以创建对象
        /// </summary>
        public Valve(Project proj) : base(proj)
        {
        }

        public Valve(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset)
        {
        }

        #endregion

        /// <summary>
        /// Draw finds or creates the block under this name, so all valves in one document share one
        /// block. A renamed key orphans any block saved under the old name.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_Valve_Accessory";

        #region IDrawFigure 接口方法
        public override void Draw(vdDocument document, string layerName)
        {
            //获取附件块
            var block = document.Blocks.FindName(BlockName);
            // Building happens only when the block is missing, so the layerName and UnitSize of
            // the first call stay in its entities. Later calls reuse them and apply layerName only
            // to the insert.
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);
                var line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // Pipe stubs run from x=±6 to ±2 on y=0. Between them, uprights at x=±2 from y=-2
                // to 2 and two diagonals form a crossed box centred on the insertion point, all
                // times UnitSize.
                line.StartPoint = new gPoint(-6d * UnitSize, 0);
                line.EndPoint = new gPoint(-2d * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2d * UnitSize, 2d * UnitSize);
                line.EndPoint = new gPoint(-2d * UnitSize, -2d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2d * UnitSize, 2d * UnitSize);
                line.EndPoint = new gPoint(2d * UnitSize, -2d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(-2d * UnitSize, -2d * UnitSize);
                line.EndPoint = new gPoint(2d * UnitSize, 2d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(2d * UnitSize, 2d * UnitSize);
                line.EndPoint = new gPoint(2d * UnitSize, -2d * UnitSize);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(2d * UnitSize, 0);
                line.EndPoint = new gPoint(6d * UnitSize, 0);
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
                // Degrees from the pipe angle and Rotation are summed and then converted, since
                // the insert's Rotation takes radians.
                insert.Rotation = XMath.Deg2Rad(this.Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        /// <summary>
        /// The same six lines as the block in Draw, without UnitSize. Keep the two lists in step
        /// when the symbol changes.
        /// </summary>
        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>()
            {
                vdraw.CreateLine(-6d, 0, -2d, 0),
                vdraw.CreateLine(-2d, 2d, -2d, -2d),
                vdraw.CreateLine(-2d, 2d, 2d, -2d),
                vdraw.CreateLine(-2d, -2d, 2d, 2d),
                vdraw.CreateLine(2d, 2d, 2d, -2d),
                vdraw.CreateLine(2d, 0, 6d, 0)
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
                    // The bound's centre line runs 6 UnitSize either side of distance d on the
                    // pipe segment, matching the stubs' outer ends; e.g. d = 4 and UnitSize 1
                    // gives -2 to 10 along that segment.
                    var m = new LineD(line.Interpolate_Abs(d - 6d * UnitSize), line.Interpolate_Abs(d + 6d * UnitSize));
                    var pt = this.Pipe.PointAt(this.Offset);
                    m = m.RotateAt(XMath.Deg2Rad(this.Rotation), pt);
                    //上侧平行线
                    var l2 = m.ParallelLine(-2 * UnitSize);
                    //下侧平行线
                    var l3 = m.ParallelLine(2 * UnitSize);
                    // Corners go start, end, end, start so the outline runs round the rectangle
                    // rather than across it.
                    poly.Add(l2.StartPoint);
                    poly.Add(l2.EndPoint);
                    poly.Add(l3.EndPoint);
                    poly.Add(l3.StartPoint);
                }
                return poly;
            }
        }
        #endregion
    }
}
