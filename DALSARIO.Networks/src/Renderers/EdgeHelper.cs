/*
 * Builds and updates the VectorDraw polylines and labels that draw one network edge. CreateLines
 * picks which polylines exist from the display setting, and UpdateShape then fills whichever ones
 * are non-null from the edge geometry's centre shape and its inner and outer profiles. Label
 * placement centres a row of texts on the edge's longest segment, or at its first or last segment,
 * offset sideways and tilted to match that segment. Geometry comes from the edge passed in, while
 * text sizes, the display mode and the properties come from the view model.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.UI.SF.Rendering.Utils;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.EdgeGeometries;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.Renderers;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Geometry;

namespace DALSARIO.Networks.Renderers
{
    public class EdgeHelper
    {
        private readonly EdgeGeometry _edge;
        private readonly IEdgeRendererVM _viewModel;

        public EdgeHelper(EdgeGeometry edge, IEdgeRendererVM vm)
        {
            this._edge = edge;
            this._viewModel = vm;
        }

        /// <summary>
        /// The factory is called only for the polylines the current display mode needs; the others
        /// stay null, and that is how UpdateShape later knows which ones to fill.
        /// </summary>
        public EdgeLines CreateLines(Func<vdPolyline> factory)
        {
            var lines = new EdgeLines();

            if (this._viewModel.DisplaySettings.EdgeDisplay == EdgeDisplay.CenterLine)
            {
                lines.Center = factory();
            }
            else {
                // Every mode other than inner-only gets the outer pair plus a centre line.
                if (this._viewModel.DisplaySettings.EdgeDisplay != EdgeDisplay.InnerProfile)
                {
                    lines.OuterLeft = factory();
                    lines.OuterRight = factory();
                    lines.Center = factory();
                }

                if (this._viewModel.DisplaySettings.EdgeDisplay != EdgeDisplay.OuterProfile)
                {
                    lines.InnerLeft = factory();
                    lines.InnerRight = factory();
                    lines.Center = factory();
                }
            }

            return lines;
        }

        public void UpdateShape(EdgeLines lines)
        {
            if(lines.Center != null)
            {
                lines.Center.VertexList = new Vertexes(new gPoints(_edge.Edge.Shape
                        .Select(p => p.ToGPoint()).ToArray()));

                // When profile lines are also drawn, the centre line is dash-dot so it reads as an
                // axis rather than as a boundary.
                if (lines.OuterLeft != null || lines.InnerLeft != null)
                {
                    lines.Center.LineType = lines.Center.Document.LineTypes.DPIDashDot;
                }

                lines.Center.Update();
            }

            // CreateLines always makes left and right together, so checking the left line also
            // covers the right one.
            if(lines.InnerLeft != null)
            {
                lines.InnerLeft.VertexList = GetVertexes(_edge.InnerEdges.Left);
                lines.InnerLeft.Update();

                lines.InnerRight.VertexList = GetVertexes(_edge.InnerEdges.Right);
                lines.InnerRight.Update();
            }

            if(lines.OuterLeft != null)
            {
                lines.OuterLeft.VertexList = GetVertexes(_edge.OuterEdges.Left);
                lines.OuterLeft.Update();

                lines.OuterRight.VertexList = GetVertexes(_edge.OuterEdges.Right);
                lines.OuterRight.Update();
            }
        }

        private static Vertexes GetVertexes(EdgeDefinition edge)
        {
            return new VectorDraw.Geometry.Vertexes(new gPoints(edge.Points.Select(p =>
                        new VectorDraw.Geometry.gPoint(p.Position.X, p.Position.Y, p.Position.Z)).ToArray()));
        }

        public void PositionProperties(List<vdText> texts)
        {
            // Half of the visible properties, rounded up, go on the first row. For example, 5
            // visible gives a middle of 3, so three texts sit just off the line and the rest one
            // text height further out.
            int middle = (int)Math.Ceiling((this._viewModel.Properties?.Count(p => p.Visible) ?? 0) / 2.0);
            double textHeight = this._viewModel.Scale.TextHeightMMToDrawing(this._viewModel.Layer.TextProperties.Height);
            bool reverse = _edge.Edge.Edge.ReverseLabeling;

            PositionPropertiesAt(texts.Take(middle).ToList(), textHeight * -0.2, reverse);
            PositionPropertiesAt(texts.Skip(middle).ToList(), textHeight * 1.2, reverse);
        }

        public void PositionPropertiesAtStart(vdText text)
        {
            double textHeight = this._viewModel.Scale.TextHeightMMToDrawing(this._viewModel.Layer.TextProperties.Height);

            // The text is placed at fraction 0 of the first segment with rotation 0, so it stays
            // horizontal at the edge start.
            PositionPropertiesAt(text.Yield().ToList(), textHeight * -0.2, _edge.Edge.Edge.ReverseLabeling, 0, _edge.Edge.Shape.Pairwise((p1, p2) => new Line3D(p1, p2)).First(), 0);
        }

        public void PositionPropertiesAtEnd(vdText text)
        {
            double textHeight = this._viewModel.Scale.TextHeightMMToDrawing(this._viewModel.Layer.TextProperties.Height);

            PositionPropertiesAt(text.Yield().ToList(), textHeight * -0.2, _edge.Edge.Edge.ReverseLabeling, 1, _edge.Edge.Shape.Pairwise((p1, p2) => new Line3D(p1, p2)).Last(), 0);
        }

        private void ResetToZeroAngle(List<vdText> texts)
        {
            foreach (var text in texts)
            {
                text.Rotation = 0;
                text.Update();
            }
        }

        private void PositionPropertiesAt(List<vdText> texts, double yOffset, bool reverse)
        {
            PositionPropertiesAt(texts, yOffset, reverse, 0.5, ReferenceLine, GetTextAngle(reverse));
        }

        private void PositionPropertiesAt(List<vdText> texts, double yOffset, bool reverse, double textPositionOnLineR, Line3D referenceLine, double angle)
        {
            // Rotation is cleared first so the bounding-box widths measured below come from
            // unrotated text.
            ResetToZeroAngle(texts);

            LineD line = (LineD)referenceLine;

            double totalWidth = 0;
            double accWidth = 0;
            double textHeight = this._viewModel.Scale.TextHeightMMToDrawing(this._viewModel.Layer.TextProperties.Height);

            for (int i = 0; i < texts.Count; i++)
            {
                totalWidth += texts[i].BoundingBox.Width;
                totalWidth += textHeight; // padding
            }

            // The row is n widths plus n-1 gaps of one text height each. For example, widths 4 and
            // 6 with a height of 1 give 4+1+6+1-1 = 11.
            totalWidth -= textHeight; // last padding does not exist

            for (int i = 0; i < texts.Count; i++)
            {
                // Reversed labelling walks the list backwards, so the order still reads correctly
                // once the text is turned by half a turn.
                vdText text = texts[reverse ? texts.Count - i - 1 : i];

                // This is the text's centre relative to the row centre. With the widths above, the
                // first text sits at 0+2-5.5 = -3.5 and the second at 5+3-5.5 = 2.5.
                double width = accWidth + text.BoundingBox.Width / 2.0 - totalWidth / 2.0;

                // Dividing by the line length turns the distance into a fraction, which is added
                // to the position parameter along the line.
                double insertionRelative = width / line.Length;

                accWidth += text.BoundingBox.Width + textHeight;

                // The sideways offset flips sign when reversed, matching the turned text.
                PointD p = line.PerpendicularPoint(yOffset * (reverse ? -1 : 1), textPositionOnLineR + insertionRelative);

                // Height is interpolated linearly between the reference line's end heights at the
                // same fraction.
                double z = referenceLine.StartPoint.Z + (referenceLine.EndPoint.Z - referenceLine.StartPoint.Z) * (textPositionOnLineR + insertionRelative);

                text.InsertionPoint = new gPoint(p.X, p.Y, z);
                text.Rotation = angle;
                text.HorJustify = VdConstHorJust.VdTextHorCenter;
                text.VerJustify = VdConstVerJust.VdTextVerCen;
                text.Update();
            }
        }

        private double GetTextAngle(bool reverse)
        {
            double res = ReferenceAngle;

            if (reverse)
            {
                // Reversed labels are turned by pi so they face the other way along the same line.
                res += -Math.PI;
            }

            return res;
        }

        /// <summary>
        /// The longest segment of the edge shape is chosen, giving labels and arrows the longest
        /// straight stretch to sit on.
        /// </summary>
        public Line3D ReferenceLine =>
            this._edge.Edge.Shape.Pairwise((p1, p2) => new Line3D(p1, p2)).MaxBy(l => l.Length);

        public double ReferenceAngle
        {
            get
            {
                LineD line = (LineD)this.ReferenceLine;

                // The result is the negated angle between the segment and a horizontal unit line
                // drawn from the segment's start point.
                return -line.AngleR(new LineD(line.StartPoint, new PointD(line.StartPoint.X + 1.0, line.StartPoint.Y)));
            }
        }

        public IEnumerable<Vertexes> GenerateArrowVertices(double insertionR = 0.5, bool reverse = false)
        {
            // Arrow size falls back to 300 when the layer has no line properties.
            return RendererHelper.GenerateArrowVertices(this.ReferenceLine, this._viewModel.Layer.LineProperties?.ArrowSize ?? 300, insertionR, reverse);
        }
    }
}
