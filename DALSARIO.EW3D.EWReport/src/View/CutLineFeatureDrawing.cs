/*
 * Draws cut-section lines, with a text mark near each end and short perpendicular ticks, directly
 * into the document model in a single pen color. Every entity it adds goes through StoreEntity,
 * which records the entity's id. ShowFeature and RemoveFeature then act only on those recorded
 * ids, not on layers, which is why GetLayerNames returns an empty list. Draw removes the previous
 * set before drawing the current CutLines, so calling it again replaces the old drawing.
 * TextHeight sets both the label size and the spacing of the marks and line gaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using DALSARIO.EW3D.Data;
using DALSARIO.VectorDrawUtilities;

using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;


namespace DALSARIO.EW3D.EWReport.View
{
    using CutSection = DALSARIO.EW3D.Data.CutSection;
    public class CutLineFeatureDrawing : FeatureDrawing
    {
        #region Fields

        /// <summary>
        /// Ids of every entity this drawing has added. Entities that have since been deleted
        /// elsewhere are skipped when found missing.
        /// </summary>
        private readonly List<int> cutLineEntities = new List<int>();

        #endregion

        public CutLineFeatureDrawing(vdDocument document) : base(document)
        {
            // Red is only the default; Color is read on every Draw, so it can be changed before
            // drawing.
            this.Color = Color.Red;
        }

        public List<CutSection> CutLines { get; set; }

        public Color Color { get; set; }

        public double TextHeight { get; set; }

        public override String Name => FeatureDrawingNames.CutLine;

        public override void ShowFeature(Boolean show)
        {
            foreach (var id in this.cutLineEntities)
            {
                var item = Document.Model.Entities.FindFromId(id);
                if (item == null)
                {
                    continue;
                }

                item.visibility = show
                    ? VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Visible
                    : VectorDraw.Professional.vdPrimaries.vdFigure.VisibilityEnum.Invisible;
                item.Update();
            }

            this.IsShown = show;
        }

        public override void RemoveFeature()
        {
            // Ids that no longer resolve to an entity are ignored. The list is emptied afterwards,
            // so a second call does nothing.
            this.cutLineEntities.ForEach(p =>
            {
                var item = Document.Model.Entities.FindFromId(p);
                if (item != null)
                {
                    Document.Model.Entities.RemoveItem(item);
                }
            });
            this.cutLineEntities.Clear();
        }

        public override List<string> GetLayerNames()
        {
            return new List<string>();
        }

        public override void Draw()
        {
            this.RemoveFeature();

            // For each section the line goes in first, then both marks, then the perpendicular
            // ticks; all of them are recorded through StoreEntity.
            foreach (var cutline in this.CutLines)
            {
                this.ShowLine(cutline);
                this.SetMark1(cutline);
                this.SetMark2(cutline);
                this.ShowPerpendicularLine(cutline);
            }
        }

        /// <summary>
        /// Adds the figure to the model and records its id. This is the only way entities enter
        /// cutLineEntities, so any figure added without it cannot be hidden or removed by this
        /// class.
        /// </summary>
        private void StoreEntity(vdFigure figure)
        {
            this.Document.Model.Entities.AddItem(figure);
            this.cutLineEntities.Add(figure.Id);
        }

        private void ShowLine(CutSection cutSection)
        {
            var showFull = cutSection.ShowFull;
            var dLine = cutSection.Line;
            // A line shorter than ten text heights is always drawn whole, because two end pieces
            // of five text heights each would meet or overlap.
            if (dLine.Length < this.TextHeight * 10)
            {
                showFull = true;
            }

            // Drawn whole, the line is a single entity tagged with the section's mark in the
            // CutSectionMark extended property.
            if (showFull)
            {
                var vLine = cutSection.Line.GetLine(this.Document);
                vLine.PenColor = new vdColor(this.Color);
                vLine.XProperties.Add("CutSectionMark").PropValue = cutSection.Mark;
                this.StoreEntity(vLine);
                return;
            }

            //Start Point - Distance(dTextHeight*5) part
            var line = cutSection.Line;
            // Otherwise only the two ends are drawn, each five text heights long. For example,
            // with TextHeight 2 and a length of 50, the pieces run 0–10 and 40–50, leaving the
            // middle open. Both pieces carry the CutSectionMark tag.
            var firstPoint = line.Interpolate_Abs(5 * this.TextHeight);
            var lastPoint = line.Interpolate_Abs(line.Length - 5 * this.TextHeight);
            var vStartLine = line.StartPoint.GetLineDrawingEntity(firstPoint, this.Document);
            vStartLine.PenColor = new vdColor(this.Color);
            vStartLine.XProperties.Add("CutSectionMark").PropValue = cutSection.Mark;

            //Distance(dTextHeight*5) - EndPoint part
            var vEndLine = lastPoint.GetLineDrawingEntity(line.EndPoint, this.Document);
            vEndLine.PenColor = new vdColor(this.Color);
            vEndLine.XProperties.Add("CutSectionMark").PropValue = cutSection.Mark;

            this.StoreEntity(vStartLine);
            this.StoreEntity(vEndLine);
        }

        private void ShowPerpendicularLine(CutSection cutSection)
        {
            // The tick geometry comes from the section itself, scaled by TextHeight. The ticks are
            // not given the CutSectionMark tag.
            var lines = cutSection.PerpLines(this.TextHeight);

            for (var i = 0; i < lines.Count; i++)
            {
                var line = lines[i].GetLine(this.Document);
                line.PenColor = new vdColor(this.Color);
                this.StoreEntity(line);
            }
        }

        private void SetMark2(CutSection cutline)
        {
            var line = cutline.Line;
            // The end label sits one text height back from the line's end point.
            var point = line.Interpolate_Abs(cutline.Line.Length - this.TextHeight);
            var text = cutline.Mark.GetTextDrawingEntity(this.Document);
            text.InsertionPoint = new VectorDraw.Geometry.gPoint(point.X, point.Y);
            text.Height = this.TextHeight;
            var angle = cutline.LineAngle;
            // When the line angle is in (90, 270], both labels flip their justification so they
            // stay readable. In that range, SetMark2 anchors left/top while SetMark1 anchors
            // right/top; outside it, they use right/bottom and left/bottom.
            if (angle > 90 && angle <= 270)
            {
                text.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorLeft;
                text.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerTop;
            }
            else
            {
                text.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorRight;
                text.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerBottom;
            }

            text.Rotation = cutline.MarkAngle;
            text.PenColor = new vdColor(this.Color);
            this.StoreEntity(text);
        }

        private void SetMark1(CutSection cutline)
        {
            // The start label sits one text height in from the start point and uses the
            // mirror-image justification of SetMark2.
            var point = cutline.Line.Interpolate_Abs(this.TextHeight);
            var text = cutline.Mark.GetTextDrawingEntity(this.Document);
            text.InsertionPoint = new VectorDraw.Geometry.gPoint(point.X, point.Y);
            text.Height = this.TextHeight;
            var angle = cutline.LineAngle;
            if (angle > 90 && angle <= 270)
            {
                text.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorRight;
                text.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerTop;
            }
            else
            {
                text.HorJustify = VectorDraw.Professional.Constants.VdConstHorJust.VdTextHorLeft;
                text.VerJustify = VectorDraw.Professional.Constants.VdConstVerJust.VdTextVerBottom;
            }
            
            text.Rotation = cutline.MarkAngle;
            text.PenColor = new vdColor(this.Color);
            this.StoreEntity(text);
        }
    }
}
