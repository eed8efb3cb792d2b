/*
 * Draws the section title and a scale line below the legend table. The base drawer centres the
 * title on the bounding box, AdditionalOffset below context.TableBottom, so the table drawer must
 * set that value first. The scale text goes at the box's left edge one table row lower and is
 * visible only when onlyModel is true. The derived title-block drawer passes false, so its scale
 * text is always made invisible, and it swaps the wording for paper-to-actual ratios.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class TitleBlockSectionTitleInfoDrawer : DefaultSectionInformationDrawer
    {
        /// <summary>
        /// X holds the horizontal ratio and Y the vertical ratio shown in the scale text.
        /// </summary>
        public PointD _paperToActualRatio { get; set; }

        public TitleBlockSectionTitleInfoDrawer(PointD paperToActualRatio)
            : base(false)
        {
            _paperToActualRatio = paperToActualRatio;
        }

        protected override string GetScaleText2(DrawingContext context)
        {
            return $"HORIZONTAL SCALE 1: {_paperToActualRatio.X}, VERTICAL SCALE 1:{_paperToActualRatio.Y} ";
        }
    }

    public class DefaultSectionInformationDrawer : ICutSectionDrawer<DrawingContext>
    {
        private readonly bool _onlyModel;
        /// <summary>
        /// Gap in drawing units between the table bottom and the title line.
        /// </summary>
        private const double AdditionalOffset = 1000;

        public DefaultSectionInformationDrawer(bool onlyModel)
        {
            _onlyModel = onlyModel;
        }
        public IEnumerable<VectorDrawUtilities.Entity.VGeometry> Draw(DrawingContext context)
        {
            #region Fields
            var canvas = context.Canvas;
            var x = context.BoundingBox.Centroid().X;
            var y = context.TableBottom - AdditionalOffset;
            var cutSectionName = context.CutSectionName;
            var left = context.BoundingBox.Left;

            #endregion
            var cutSectionEntities = new List<VectorDrawUtilities.Entity.VGeometry>();

            var sectionText = canvas.CreateText(x, y, cutSectionName, TextLayerEnum.SectionTitle);
            // The insertion point is set again explicitly to the bounding box centre X on the
            // title line.
            sectionText.Me.InsertionPoint = new VectorDraw.Geometry.gPoint(x, y);

            var sizeText = canvas.CreateText(left, y - TableRowSize(context), GetScaleText2(context), TextLayerEnum.LegendText);
            sizeText.Visible = _onlyModel ? VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Visible : VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Invisible;

            cutSectionEntities.Add(sectionText);
            cutSectionEntities.Add(sizeText);

            return cutSectionEntities;
        }

        private double TableRowSize(DrawingContext context)
        {
            // One row is five legend text heights, the same measure the table drawer uses for its
            // sample column.
            return 5 * context.TextLayers[TextLayerEnum.LegendText].TextHeight;
        }

        protected virtual string GetScaleText2(DrawingContext context)
        {
            // Example: HorizontalScale 1000 and VerticalScale 100 print 10.
            return $"Horizontal/Vertical Draw Ratio: {context.HorizontalScale / context.VerticalScale}";
        }
    }
}
