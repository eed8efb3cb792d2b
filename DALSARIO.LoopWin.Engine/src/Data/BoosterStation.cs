/*
 * Draws a booster station accessory as a block symbol shared by every instance in a document,
 * placed on its pipe, and reports the symbol's footprint. Draw builds the block from gray entities
 * the first time the document lacks it, then inserts it at the point Offset along Pipe, turned by
 * the pipe's direction there plus Rotation. DrawLongSec returns the same shape in plain
 * coordinates without the UnitSize factor. RectBound returns a rectangle over the symbol. When
 * Pipe is null, Draw only makes sure the block exists and RectBound returns an empty polygon.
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
    /// 加压泵站附件
    /// </summary>
    [Description("Booster Station")]
    public class BoosterStation : Accessory
    {
        #region 构造函数
        /// <summary>
        /// 保留以确保可以创建对象
        /// </summary>
        public BoosterStation(Project proj) : base(proj)
        {
        }

        public BoosterStation(Project proj, string pipeMark, double rotation, double offset) : base(proj, pipeMark, rotation, offset)
        {
        }
        #endregion

        /// <summary>
        /// Draw looks the block up under this name, so all booster stations in a document share one
        /// definition. If the name changes, a block already stored under the old name is no longer
        /// found and a new one is built.
        /// </summary>
        public static readonly string BlockName = Project.ProjExt + "_BoosterStation_Accessory";

        #region IDrawFigure 接口方法
        public override void Draw(vdDocument document, string layerName)
        {
            //获取附件块
            var block = document.Blocks.FindName(BlockName);
            // The block is built only once per document, so the layerName and UnitSize of that
            // first call stay in its entities. Later calls with another layerName reuse the block
            // and set only the insert's layer.
            if (block == null)
            {
                block = document.Blocks.Add(BlockName);
                var line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                // Block coordinates: a base from x=-2 to 2 on y=0 and two sides meeting at (0,6),
                // all times UnitSize, so the pipe passes through the middle of the base.
                line.StartPoint = new gPoint(-2d * UnitSize, 0);
                line.EndPoint = new gPoint(2d * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 6d * UnitSize);
                line.EndPoint = new gPoint(-2d * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                line = new vdLine();
                line.SetUnRegisterDocument(document);
                line.setDocumentDefaults();
                line.StartPoint = new gPoint(0, 6d * UnitSize);
                line.EndPoint = new gPoint(2d * UnitSize, 0);
                line.PenColor = new vdColor(vdColor.ColorType._191191191);
                line.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(line);
                var circle = new vdCircle();
                circle.SetUnRegisterDocument(document);
                circle.setDocumentDefaults();
                circle.Center = new gPoint(0, 4d * UnitSize);
                circle.Radius = 0.2 * UnitSize;
                circle.PenColor = new vdColor(vdColor.ColorType._191191191);
                circle.Layer = document.Layers.FindName(layerName);
                block.Entities.AddItem(circle);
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
                // Pipe angle and Rotation are both degrees and are summed before conversion; e.g.
                // a pipe heading 30° with Rotation 180 gives 210°, flipping the apex to the other
                // side of the pipe.
                insert.Rotation = XMath.Deg2Rad(this.Pipe.LineAngleAt(this.Offset) + this.Rotation);
                document.ActiveLayOut.Entities.AddItem(insert);
            }
        }

        public override List<VGeometry> DrawLongSec(VDraw vdraw)
        {
            return new List<VGeometry>()
            {
                vdraw.CreateLine(-2d, 0, 2d, 0),
                vdraw.CreateLine(0, 6d, -2d, 0),
                vdraw.CreateLine(0, 6d, 2d, 0),
                vdraw.CreateCircle(new PointD(0, 4d), 0.2),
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
                    // The base spans 2 UnitSize either side of distance d along the pipe segment,
                    // matching the block's base; e.g. d = 10 and UnitSize 1 gives 8 to 12.
                    var m = new LineD(line.Interpolate_Abs(d - 2d * UnitSize), line.Interpolate_Abs(d + 2d * UnitSize));
                    var pt = this.Pipe.PointAt(this.Offset);
                    // Only Rotation is applied because the segment already carries the pipe's
                    // direction; the turn is about the 2D pipe point at Offset, the same spot Draw
                    // inserts at.
                    m = m.RotateAt(XMath.Deg2Rad(this.Rotation), pt);
                    //上侧平行线
                    var l2 = m.ParallelLine(-6 * UnitSize);
                    //下侧平行线
                    var l3 = m.ParallelLine(0);
                    // Corners go start, end, end, start so the outline runs round the rectangle
                    // without crossing itself.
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
