/*
 * Builds the cut-section table and its labels. TableDefinition registers the label rows on the
 * shared LabelPoints object from the context. Labeler then walks each section's segments left to
 * right, marking x positions on that same object and drawing slope ratio texts.
 * SlopeInclusivePlaformLabelDrawer groups consecutive sections into platforms and draws a named
 * horizontal dimension above each group, using the cumulative-length helper from
 * PlatformTerrainSectionDrawer. WarningMessageDrawerBase builds a fixed warning text below the
 * drawing's bounding box. TableDefinition only changes labeler state and returns no geometry.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class Labeler : ICutSectionDrawer<DrawingContext>
    {
        /// <summary>
        /// X positions are collected in the labeler while start runs along all sections. The
        /// returned list holds the slope texts and is also handed to Finalize at the end.
        /// </summary>
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            CutSectionViewBare canvas = context.Canvas;
            List<PlatformTerrainSection> platformTerrainSections = context.PlatformTerrainSections;
            LabelPoints labeler = context.Labeler;
            double top = context.Top;
            double right = context.Left;
            double offsetDistance = context.OffsetDistance;
            double zInterval = context.ZInterval;
            List<VGeometry> result = new List<VGeometry>();
            PointD intersectPoint = default;

            //outer list for different PlatformTerrainSections
            int countPlatformTerrainSection = platformTerrainSections.Count;
            // start is the running x position and is never reset between sections, so sections are
            // laid end to end from context.Left.
            double start = right;

            for (int curr = 0; curr < countPlatformTerrainSection; curr++)
            {
                //inner list for platform segments
                var platformSegments = platformTerrainSections[curr].MetaData.Values.ToList();

                // Remembered so that the offset marks below cover only this section's x range.
                double platFormSectionStart = start;
                for (int j = 0; j < platformSegments.Count; j++)
                {
                    PlatformSegmentInfo platformSegmentInfo = platformSegments[j];
                    double segmentWidth = ((PointD)platformSegmentInfo.TerrainStart).Distance((PointD)platformSegmentInfo.TerrainEnd);
                    bool isStart = false;
                    bool isEnd = false;

                    if (j == 0)
                    {
                          isStart = true;
                    }
                    if (curr == countPlatformTerrainSection - 1 && j == platformSegments.Count - 1)
                    {
                        isEnd = true;
                    }

                    // Terrain and platform segments mark both edges. Any other type marks its end,
                    // and marks its start only when it is the first segment of the section.
                    if (platformSegmentInfo.Type == SegmentType.Terrain || platformSegmentInfo.Type == SegmentType.Platform)
                    {
                        isStart = isEnd = true;
                    }
                    else
                    {
                        isEnd = true;
                    }

                    if (isStart)
                    {
                        labeler.Mark(start);
                    }
                    if (isEnd)
                    {
                        labeler.Mark(start + segmentWidth);
                    }

                    bool hasSlope = false;
                    double ratio = 0;
                    // The platform line is rebuilt in section coordinates: x comes from the
                    // running start and z from the segment's platform ends.
                    LineD platformLine = new LineD(start, platformSegmentInfo.PlatformStart.Z, start + segmentWidth, platformSegmentInfo.PlatformEnd.Z);
                    if (platformSegmentInfo.Type == SegmentType.Slope)
                    {
                        // Outward and boundary slopes use the cut or fill ratio by condition; any
                        // other direction uses SlopeInRatio.
                        if(platformSegmentInfo.PlatformData is SubPlatformWithParent cutSubPlatform)
                        {
                            if(cutSubPlatform.SlopeOutOrIn == Direction.Out || cutSubPlatform.SlopeOutOrIn == Direction.Boundary)
                            {
                                ratio = cutSubPlatform.PlatformCondition == PlatFormCondition.CutType ? cutSubPlatform.CutFillOption.CutRatio : cutSubPlatform.CutFillOption.FillRatio;
                            }
                            else
                            {
                                ratio = cutSubPlatform.CutFillOption.SlopeInRatio;
                            }
                            hasSlope = true;                            
                        }
                    }
                    else if (platformSegmentInfo.Type == SegmentType.Platform)
                    {
                        if(platformSegmentInfo.PlatformData is Platform platform)
                        {
                            if (platformLine.Type == LineType.Slanted)
                            {
                                // Inverse of the absolute gradient, so a gradient of 0.5 or -0.5
                                // gives the label 1:2.00.
                                ratio = 1 / Math.Abs(platformLine.Gradient());
                                hasSlope = true;
                            }
                        }
                    }


                    if (hasSlope)
                    {
                        // Horizontal reference at the start height, used only to get the rotation
                        // that makes the text follow the slope.
                        LineD platformHori = new LineD(start, platformSegmentInfo.PlatformStart.Z, start + segmentWidth, platformSegmentInfo.PlatformStart.Z);
                        string text = $"1:{ratio.ToString("0.00")}";
                        VText vtext = canvas.CreateText(platformLine.MidPoint, text, TextLayerEnum.PlatformSlope, -platformLine.AngleR(platformHori));
                        result.Add(vtext);

                        // Marks where a slanted line crosses each multiple of zInterval strictly
                        // between its lowest and highest z. For z from 12.3 to 17 with interval 2,
                        // minLabelZ is 7 and maxLabelZ is 9, so heights 14 and 16 are marked. An
                        // end that lies exactly on a multiple, such as 18, is not marked.
                        if (platformLine.Type == LineType.Slanted && zInterval > 0)
                        {
                            double platformLineMinZ = Math.Min(platformSegmentInfo.PlatformStart.Z, platformSegmentInfo.PlatformEnd.Z);
                            double platformLineMaxZ = Math.Max(platformSegmentInfo.PlatformStart.Z, platformSegmentInfo.PlatformEnd.Z);
                            int minLabelZ = (int)(platformLineMinZ / zInterval) + 1;
                            int maxLabelZ = (int)Math.Ceiling(platformLineMaxZ / zInterval);
                            for (int i = minLabelZ; i < maxLabelZ; i++)
                            {
                                double verZ = i * zInterval;
                                // Horizontal line at the target height; its crossing with the
                                // platform line gives the x to mark.
                                LineD labelLine = new LineD(0, verZ, 100, verZ);
                                platformLine.IntersectAny(labelLine, out intersectPoint);
                                labeler.Mark(intersectPoint.X);
                            }
                        }

                    }

                    // Advances by the segment width whether or not anything was labeled, so later
                    // segments stay in place.
                    start = start + segmentWidth;
                }
                ////add mark according to offsetDistance
                if (offsetDistance > 0)
                {
                    double endX = Math.Round(start);
                    double _start = Math.Round(platFormSectionStart);
                    double nextLabel;
                    for (; _start < endX; _start = nextLabel)
                    {
                        // Snaps to the next multiple above _start. With offset 50 and _start 123,
                        // 173 minus remainder 23 gives 150. For _start -123, -73 % 50 is -23 in
                        // C#, which gives -50, so the negative branch steps back to -100.
                        nextLabel = _start + offsetDistance;
                        double remainder = nextLabel % offsetDistance;
                        nextLabel = nextLabel - remainder;
                        //move to next only in negative side
                        if (remainder < 0)
                        {
                            nextLabel -= offsetDistance;
                        }
                        labeler.Mark(nextLabel);
                    }
                }
            }
            // Row height is the larger of 1.5 pair-label heights and 2.5 platform text heights
            // scaled by horizontal over vertical scale.
            double heightOfText = Math.Max(canvas.TextLayers[TextLayerEnum.PairLabel].TextHeight * 1.5, canvas.TextLayers[TextLayerEnum.Platform].TextHeight * context.HorizontalScale / context.VerticalScale * 2.5);
            // Runs once, after every section has been marked, with the range from Datum to Datum
            // plus VerticalScale.
            labeler.Finalize(result, context.Datum, context.Datum + context.VerticalScale, heightOfText);

            return result;
        }

    }

    /// <summary>
    /// Base for drawers that need the left x of a section.
    /// </summary>
    public abstract class PlatformTerrainSectionDrawer
    {
        /// <summary>
        /// Delegates to PlatformTerrainHelpers. Callers pass the index before the current section
        /// and add context.Left to get where that section starts.
        /// </summary>
        protected double GetCurrPlatformLength(List<PlatformTerrainSection> platformTerrainSections, int end)
        {
            return PlatformTerrainHelpers.ObtainPlatformTerrainLength(platformTerrainSections, end);
        }
    }

    /// <summary>
    /// Draws one aligned dimension, labeled with the platform name, above each run of consecutive
    /// sections that GroupByPlatform joins.
    /// </summary>
    public class SlopeInclusivePlaformLabelDrawer : PlatformTerrainSectionDrawer, ICutSectionDrawer<DrawingContext>
    {
        //distance of the platform label from the horizontal centreline
        public double TopOffset = 500;
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            List<VGeometry> result = new List<VGeometry>();
            // The dimension height is context.Top raised by TopOffset.
            double top = context.Top + TopOffset;
            var platformTerrainSections = context.PlatformTerrainSections;
            CutSectionViewBare canvas = context.Canvas;
            double start = context.Left;
            int index = 0;
            foreach (var section in GroupByPlatform(platformTerrainSections))
            {
                var sectionList = section.ToList();
                // index counts the sections already consumed, so index-1 is the last section
                // before this group.
                double platformStart = GetCurrPlatformLength(platformTerrainSections, index-1) + start;
                // The group's width is the summed length of all platform lines in all of its
                // sections.
                double platformEnd = platformStart + sectionList.Sum(p => p.PlatformLines.Sum(l => ((LineD)l).Length));
                // The first section with a non-blank name supplies the label. Groups without one
                // draw nothing but still advance index.
                PlatformTerrainSection withName = sectionList.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p.PlatformName));
                index += sectionList.Count;

                if (withName != null)
                {
                    LineD dimLine = new LineD(platformStart, top, platformEnd, top);
                    //horizontal dimension
                    VDimension vDimension = canvas.CreateDimAligned(dimLine, withName.PlatformName, TextLayerEnum.DimensionPlatform);
                    result.Add(vDimension);
                }
            }

            return result;
        }

        /// <summary>
        /// Splits the ordered sections into runs. A section with no MetaData, or whose first key is
        /// -1, stands alone. Any other section joins the previous group when its first segment has
        /// the same ParentPlatform as the group's last section and IsSameGroup accepts the two
        /// platform data objects; otherwise it opens a new group. Order is kept, so the groups
        /// follow the left-to-right layout.
        /// </summary>
        private IEnumerable<IEnumerable<PlatformTerrainSection>> GroupByPlatform(IList<PlatformTerrainSection> sections)
        {
            var result = new List<List<PlatformTerrainSection>>();
            for (int i = 0; i < sections.Count; i++)
            {
                var curr = sections[i];
                //no platform, just add idependent group
                if (!curr.MetaData.Any() || curr.MetaData.First().Key == -1)
                {
                    result.Add(new List<PlatformTerrainSection>(1) { curr });
                    continue;
                }

                //concat with previous group
                if (result.Any())
                {
                    var prevGroup = result.Last();
                    var prev = prevGroup.Last();
                    var prevPlatform = prev.MetaData.First().Value.ParentPlatform;
                    var currPlatform = curr.MetaData.First().Value.ParentPlatform;
                    if (prevPlatform == currPlatform)
                    {
                        var prevCondition = prev.MetaData.First().Value.PlatformData;
                        var currCondition = curr.MetaData.First().Value.PlatformData;

                        if (IsSameGroup(prevCondition, currCondition))
                        {
                            prevGroup.Add(curr);
                            continue;
                        }
                    }
                }
                result.Add(new List<PlatformTerrainSection>() { curr });

            }

            return result;
        }

        /// <summary>
        /// Called with the earlier section's data as left. If left is a SubPlatformWithParent, only
        /// its SlopeDirection decides, and Normal joins the two. Right is checked only when left is
        /// not one, and two data objects that are neither never join.
        /// </summary>
        private bool IsSameGroup(IPlatform left, IPlatform right)
        {
            SubPlatformWithParent currentSubPlatform = left as SubPlatformWithParent;
            SubPlatformWithParent previousSubPlatform = right as SubPlatformWithParent;
            
            if (currentSubPlatform != null)
            {
                return currentSubPlatform.CutFillOption.SlopeDirection == Direction.Normal;
            }
            if (previousSubPlatform != null)
            {
                return previousSubPlatform.CutFillOption.SlopeDirection == Direction.Normal;
            }
            return false;
        }
    }

    public class TableDefinition : ICutSectionDrawer<DrawingContext>
    {
        /// <summary>
        /// Adds one labeler row per entry of CutSectionLabelOrder, in list order, and draws nothing
        /// itself.
        /// </summary>
        public IEnumerable<VGeometry> Draw(DrawingContext context)
        {
            List<CutSectionLabel> layers = context.DetailLayers.CutSectionLabelOrder;
            LabelPoints labeler = context.Labeler;

            for (int i = 0; i < layers.Count; i++)
            {
                CutSectionLabel layer = layers[i];
                labeler.AddRow(layer);
            }

            return Enumerable.Empty<VGeometry>();
        }
    }

    public abstract class WarningMessageDrawerBase
    {
        /// <summary>
        /// Places the fixed message at the bounding box's left edge, below its bottom by 0.3 of the
        /// box height; a box from 0 to 100 puts the text at y -30.
        /// </summary>
        protected VGeometry ShowWarningMessage(DrawingContext context)
        {
            double leftOffsetFactor = 0.1;
            double left = context.BoundingBox.Left;
            double bottom = context.BoundingBox.Bottom;
            double top = context.BoundingBox.Top;
            CutSectionViewBare canvas = context.Canvas;
            double offset = leftOffsetFactor * (top - bottom);
            string message = "The cut line is not long enough to cover all terrains/platforms, or already exceed terrain boundary";
            return canvas.CreateText(new PointD(left, bottom - 3 * offset), message, TextLayerEnum.WarningMsg);
        }
    }
}
