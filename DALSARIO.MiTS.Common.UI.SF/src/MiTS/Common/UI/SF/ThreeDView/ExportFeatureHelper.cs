/*
 * Builds a colour legend as an Eyeshot block, places a reference to it beside a model's bounding
 * box, and removes such blocks by name. AddLegendBlock sizes the legend from the given box size
 * and builds the title, colour swatches and value labels in block-local coordinates. It then
 * registers the block and adds a reference on the given layer. RemoveBlockEntity deletes every
 * reference to a block name before removing the block definition. BoundingBoxInfo carries Eyeshot
 * box corners and size converted to the DALSARIO geometry types.
 */
using DALSARIO.MiTS.Common.VM;
using devDept.Eyeshot;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using System.Collections.Generic;
using System.Windows.Media;
using CADGeometry = DALSARIO.Geometry;
using DALSARIO.Utilities;
using devDept.Graphics;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    public class BoundingBoxInfo
    {
        public CADGeometry.Point3D BoxMax { get; set; }
        public CADGeometry.Point3D BoxMin { get; set; }
        public CADGeometry.Point3D BoxSize { get; set; }

        public BoundingBoxInfo(Point3D boxMax, Point3D boxMin, Size3D boxSize)
        {
            BoxMax = boxMax.ToDALSARIO3D();
            BoxMin = boxMin.ToDALSARIO3D();
            BoxSize = boxSize.ToDALSARIO3D();
        }
    }

    public static class ExportFeatureHelper
    {
        /// <summary>
        /// Matches are gathered into a separate list, so RemoveBlockEntity can remove them without
        /// changing model.Entities while it is being enumerated.
        /// </summary>
        static private List<Entity> GetBlockEntity(Model model, string blockName)
        {
            List<Entity> result = new List<Entity>();
            foreach (Entity item in model.Entities)
            {
                if (item is BlockReference br && br.BlockName == blockName)
                {
                    result.Add(br);
                }
            }

            return result;
        }

        static public void RemoveBlockEntity(Model model, string blockName)
        {
            List<Entity> blockEntities = GetBlockEntity(model, blockName);
            foreach (Entity item in blockEntities)
            {
                model.Entities.Remove(item);
            }
            // References are removed first, so none is left in the model naming a block that no
            // longer exists.
            model.Blocks.Remove(blockName);
        }

        static public void AddLegendBlock(Model model1, BoundingBoxInfo boundingBoxInfo, Legend legend, string legendName, string layerName)
        {
            Size3D legendSize = new Size3D(boundingBoxInfo.BoxSize.X, boundingBoxInfo.BoxSize.Y, boundingBoxInfo.BoxSize.Z);
            // Both corners are passed as the origin, so the block's base point depends only on the
            // size: it becomes (-X/2, Y/2, 0).
            Block newLegendBlock = CreateLegendBlock(new BoundingBoxInfo(new Point3D(), new Point3D(), legendSize), legend, legendName);
            model1.Blocks.Add(newLegendBlock);
            double floatingFactor = 0.5;
            // Places the reference one box width left of BoxMin and half a box height below it, at
            // Z equal to the box depth; e.g. BoxMin (0,0) with size (100,40,10) gives
            // (-100,-20,10).
            Point3D locationPoint = new Point3D(boundingBoxInfo.BoxMin.X - legendSize.X, boundingBoxInfo.BoxMin.Y - floatingFactor * legendSize.Y, legendSize.Z);
            BlockReference bRef = new BlockReference(locationPoint, newLegendBlock.Name, 0);
            bRef.LayerName = layerName;
            model1.Entities.Add(bRef);
        }

        static private Block CreateLegendBlock(BoundingBoxInfo boundingBoxInfo, Legend legend, string legendName)
        {
            double floatingFactor = 0.5;
            double squareFactor = 0.025;
            double textFactor = 1 / 60.0;

            var pointMax = boundingBoxInfo.BoxMax;
            var pointMin = boundingBoxInfo.BoxMin;
            var boxSize = boundingBoxInfo.BoxSize;
            //计算图例的X-Y位置
            double insertY = pointMin.X - boxSize.X * floatingFactor;
            double insertX = pointMax.X + boxSize.X * floatingFactor;
            double insertZ = pointMin.Y - boxSize.Y * floatingFactor;
            double insertW = pointMax.Y + boxSize.Y * floatingFactor;

            List<Entity> newEntities = new List<Entity>();
            //创建图例标题文字标签
            double textHeight = boxSize.X * squareFactor;
            Text legendTitle = new Text(0, 0, legend.Title, textHeight);
            newEntities.Add(legendTitle);
            //创建一列方形色块
            for (int i = 0; i < legend.ColorTable.Count; i++)
            {
                Brush color = legend.ColorTable[i];
                double rectangeSize = boxSize.X * squareFactor;
                double rectangeWidth = 2 * rectangeSize;
                // A swatch is 2.5% of the box width wide and twice that tall, and rows start at
                // index -(n+2); e.g. with width 100 and 5 colours, swatch 0 spans y -35 to -30 and
                // the top swatch ends at -10, below the title.
                Region square = Region.CreateRectangle(0, (i-(legend.ColorTable.Count+2))*rectangeWidth, rectangeSize, rectangeWidth);
                // Every ColorTable entry must be a SolidColorBrush; any other brush type makes
                // this cast throw InvalidCastException.
                square.Color = ColorConversion.ToSystemColor(((SolidColorBrush)color).Color);
                square.ColorMethod = colorMethodType.byEntity;

                newEntities.Add(square);
            }
            //创建一列数字标签
            for (int i = 0; i < legend.Values.Length; i++)
            {
                double rectangeSize = boxSize.X * squareFactor;
                double rectangeWidth = 2 * rectangeSize;
                double legendTextHeight = boxSize.X * textFactor;
                // Each label sits at the right edge of the swatch row with the same index, with
                // height 1/60 of the box width and two decimals with group separators. Rows follow
                // ColorTable.Count even when Values has a different length.
                Text legendText = new Text(rectangeSize, (i-( legend.ColorTable.Count + 2)) *rectangeWidth , legend.Values[i].ToString("N2"), legendTextHeight);
                legendText.Alignment = Text.alignmentType.MiddleLeft;
                newEntities.Add(legendText);
            }

            // pointMax.Z is 0 when this is called from AddLegendBlock.
            Block block = new Block(legendName, new Point3D(insertY, insertW, pointMax.Z));
            block.Entities.AddRange(newEntities);
            // Extents are refreshed after all entities are added, so the block's box covers the
            // title, swatches and labels.
            block.Entities.UpdateBoundingBox();

            return block;
        }
    }
}
