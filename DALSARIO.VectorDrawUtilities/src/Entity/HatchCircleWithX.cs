/*
 * Builds a symbol as a block: a circle plus two filled wedges, one above and one below the centre,
 * whose straight edges cross like an X. The block is then drawn straight onto the active render at
 * given points. Init must succeed before Draw: it records the name, refuses a name already used by
 * a layer or block, and fills circleBlock through DrawCircle. Draw wraps that block in an insert,
 * optionally puts it on a layer of the same name, and scales it by the view's pixel size.
 */
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using System;
using System.Collections.Generic;
using System.Drawing;
using VectorDraw.Serialize;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public class HatchCircleWithX
    {
        private vdBlock circleBlock;
        private vdDocument document;
        private string name;
        /// <summary>
        /// When true, Draw puts the insert on a layer named after the symbol and creates that layer
        /// on first use; after that, a new instance with the same name fails Init.
        /// </summary>
        public bool ExclusiveLayer = true;
        /// <summary>
        /// Radius in block units; it must be set before Init, because DrawCircle reads it once to
        /// size the circle, the pen widths and the wedges.
        /// </summary>
        public double Radius = 2000;

        public HatchCircleWithX(vdDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Returns false without building anything when a layer or a block already has this name.
        /// </summary>
        public bool Init(Color penColor, Color backgroundColor, vdHatchProperties hatch, string name)
        {
            this.name = name;
            var layer = document.Layers.FindName(name);
            if (layer != null)
            {
                return false;
            }

            var blk = document.Blocks.FindName(name);
            if ( blk != null)
            {
                return false;
            }

            DrawCircle(new vdColor(penColor), new vdColor(backgroundColor), hatch);
            return true;
        }

        public void Draw(gPoint insertionPoint)
        {
            // Draw and insert the circle!
            vdInsert ins = EntityHelper.GetEntity<vdInsert>(document);
            ins.Block = circleBlock;

            if (ExclusiveLayer)
            { 
                var layer = document.Layers.FindName(name);
                if (layer == null)
                {
                    layer = document.Layers.Add(name);
                }
                ins.Layer = layer;
            }

            ins.InsertionPoint = insertionPoint;
            // The scale follows the current pixel size: the default radius 2000 × 0.01 gives a
            // drawn radius of 20 pixel sizes.
            ins.Xscale = ins.Yscale = document.ActionLayout.PixelSize * 0.01;
            // Draws straight onto the active render; the insert is not added to any entity
            // collection here.
            ins.Draw(document.ActiveRender);
        }

        public void Draw(double x, double y)
        {
            Draw(new gPoint(x, y));
        }

        /// <summary>
        /// Pen widths are 8% of the radius. arc1 and arc2 are not put in the block; they only
        /// supply sample points for the upper and lower wedge outlines, from angle 0.7854 to 2.3562
        /// and from -2.3562 to -0.7854.
        /// </summary>
        private void DrawCircle(vdColor penColor, vdColor backgroundColor, vdHatchProperties hatch)
        {
            vdCircle cir = EntityHelper.GetEntity<vdCircle>(document);   
            cir.Radius = Radius;                  // 半径
            cir.Center = new gPoint(0, 0);        // 中心
            cir.PenColor = penColor;              // 颜色
            cir.PenWidth = Radius * 0.08;

            vdArc arc1 = EntityHelper.GetEntity<vdArc>(document);
            arc1.Radius = Radius;
            arc1.Center = new gPoint(0, 0);
            arc1.PenColor = penColor;
            arc1.PenWidth = Radius * 0.08;
            arc1.StartAngle = 0.7854;
            arc1.EndAngle = 2.3562;

            vdArc arc2 = EntityHelper.GetEntity<vdArc>(document);
            arc2.Radius = Radius;             // 半径
            arc2.Center = new gPoint(0, 0);       // 中心
            arc2.PenColor = penColor;
            arc2.StartAngle = -2.3562;
            arc2.EndAngle = -0.7854;

            vdPolyline plineL = EntityHelper.GetEntity<vdPolyline>(document);
            plineL.Flag = VdConstPlineFlag.PlAREAFILL;          // 如果没有这一行就只会显示顶点，不会显示area
            plineL.PenColor = penColor;
            plineL.PenWidth = Radius * 0.08;
            plineL.VertexList.Add(new gPoint(0, 0));
            plineL.VertexList.Add(new gPoint(Radius * Math.Cos(0.7854), Radius * Math.Sin(0.7854)));
            plineL.VertexList.AddRange(arc1.GetSamplePoints());     // 这里需要把vdArc.getSamplePoints()返回的IEnumerable<gPoint>
                                                                    // 变成VertexList（也是IEnumerable<gPoint>）
            plineL.VertexList.Add(new gPoint(-Radius * Math.Cos(0.7854), Radius * Math.Sin(0.7854)));
            plineL.VertexList.Add(new gPoint(0, 0));
            // Both wedges get the same hatch object, so the fill colour set here and below is one
            // shared value.
            plineL.HatchProperties = hatch;
            // 设置颜色（既是 线的颜色，也是 填充颜色）
            plineL.HatchProperties.FillColor = backgroundColor;


            vdPolyline plineR = EntityHelper.GetEntity<vdPolyline>(document);
            plineR.Flag = VdConstPlineFlag.PlAREAFILL;
            plineR.PenColor = penColor;
            plineR.PenWidth = Radius * 0.08;
            plineR.VertexList.Add(new gPoint(0, 0));
            plineR.VertexList.Add(new gPoint(-Radius * Math.Cos(0.7854), -Radius * Math.Sin(0.7854)));
            plineR.VertexList.AddRange(arc2.GetSamplePoints(count:26));      // 设置 count 控制圆弧精度，改变阴影与圆弧的契合度
            plineR.VertexList.Add(new gPoint(Radius * Math.Cos(0.7854), -Radius * Math.Sin(0.7854)));
            plineR.VertexList.Add(new gPoint(0, 0));
            plineR.HatchProperties = hatch;
            // 设置颜色（既是 线的颜色，也是 填充颜色）
            plineR.HatchProperties.FillColor = backgroundColor;

            // 绘制块
            circleBlock = new vdBlock();
            circleBlock.Name = name;
            circleBlock.Entities.AddItem(cir);
            circleBlock.Entities.AddItem(plineL);
            circleBlock.Entities.AddItem(plineR);
        }
    }
}
