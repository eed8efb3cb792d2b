/*
 * Draws the superelevation row of a vertical detailing table as VectorDraw figures. Draw first
 * emits the row header. The header has Left and Right sub-labels and a legend line for each. Draw
 * then emits vertical dividers at curve and road chainages, a centre line, the text labels from
 * DrawStrings and the cross-fall polylines from DrawLines. GetDrawItems turns each side's
 * carriageway data into SEDrawingSet spans: a constant cross fall over each run of equal values
 * and a rate per metre over each change. Right-side runs are merged into matching spans that are
 * already recorded. DrawLine plots each side as a polyline clipped to the chainage window, and all
 * figures are yielded lazily.
 */
using Constants = DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using DALSARIO.Utilities.Utils;
using DALSARIO.VectorDrawUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class SuperElevationRenderer : TableEntryRenderer
    {
        /// <summary>
        /// Unit of a label; DisplayedValue appends its Description text after the formatted number.
        /// </summary>
        internal enum SEDrawingLabel
        {
            [Description("%")]  
            SuperE,
            [Description("%/m")]
            SuperEPerM,
        }

        /// <summary>
        /// One label to draw: a value over the chainage span startX to endX, with the vertical
        /// justification chosen for its text.
        /// </summary>
        internal class SEDrawingSet
        {
            public double value;
            public SEDrawingLabel Unit;
            public double startX;
            public double endX;

            /// <summary>
            /// Scales by 100 and keeps two decimals in the current culture, so 0.025 with SuperE
            /// gives "2.50%" and 0.001 with SuperEPerM gives "0.10%/m".
            /// </summary>
            public string DisplayedValue => (value * 100).ToString("0.00") + EnumUtils.Description(Unit);
            public VdConstVerJust VertJustified;

            public SEDrawingSet(double supere, double sX, double eX, SEDrawingLabel unit, VdConstVerJust vertJustified)
            {
                value = supere;
                startX = sX;
                endX = eX;
                Unit = unit;
                VertJustified = vertJustified;
            }

            public bool IsBetween(double x)
            {
                // Both ends are inclusive, so a chainage on a shared boundary matches whichever
                // span a list search meets first.
                return x >= startX && x <= endX;
            }

            /// <summary>
            /// True only when the value and both span ends are exactly zero.
            /// </summary>
            public bool IsEmpty => value == 0 && startX == 0 && endX == 0;
        }

        private readonly string _superEHeader;
        private const string LeftHeader = "Left";
        private const string RightHeader = "Right";
        private readonly bool _shoulderExists;

        public SuperElevationRenderer(IRoadString rs, bool shoulderExists) : this(rs, shoulderExists, "SuperElevation")
        {

        }
        public SuperElevationRenderer(IRoadString rs, bool shoulderExists, string superEHeader) : base(rs)
        {
            _shoulderExists = shoulderExists;
            _superEHeader = superEHeader;
        }

        /// <summary>
        /// Twice the text height of the Right label in the table label style. The header divider,
        /// labels and legend lines in Draw are placed as multiples of this value to the left of x =
        /// 0.
        /// </summary>
        private double RightHeaderWidth {
            get {
                DrawHelper.GetTextSize(Doc, RightHeader, GetTextStyle(TextLayerEnum.TableLabel), 0, out _, out double height);
                return 2 * height; //incorrect when writing out text formatting characters eg. %%u
            }
        }

        /// <summary>
        /// Width of the table header
        /// </summary>
        public override double HeaderWidth
        {
            get {
                DrawHelper.GetTextSize(Doc, _superEHeader, GetTextStyle(TextLayerEnum.TableLabel), 0, out _, out double height);
                // Header text height plus the room kept for the Left/Right column.
                return height + RightHeaderWidth;
            }
        }
        /// <summary>
        /// Coordinates are relative to the table start: x is (chainage - startChainage) times the
        /// horizontal scale, and header items sit at negative x. The row spans from y to y +
        /// cellHeight times the vertical scale.
        /// </summary>
        public override IEnumerable<vdFigure> Draw(double y, double headerWidth, double cellHeight, double startChainage, double endChainage)
        {
            double vscale = Settings.VerticalScale;
            double hscale = Settings.HorizontalScale;

            var labellyr = GetLayer(TextLayerEnum.TableLabel);
            var labelstyle = GetTextStyle(TextLayerEnum.TableLabel);
            var tableLayer = GetLayer(LineLayerEnum.Table);

            // Figures are yielded one at a time, so each vdBlock below is disposed only after
            // enumeration leaves its section or the enumerator is disposed.
            yield return DrawHeader(y, headerWidth, cellHeight, _superEHeader);
            //--------------------------------------------------------------
            //            Left                      ____
            //           Right ---->           -----
            //--------------------------------------------------------------

            // Build up list of vdLines for the contents of the table
            using (var blk = new vdBlock())
            {
                // Vertical bit splitting left and right in header
                yield return DrawHelper.AddLine(Doc, blk,
                   - RightHeaderWidth * 1.1,
                   y,
                   - RightHeaderWidth * 1.1,
                   y + cellHeight * vscale,
                   tableLayer);
                // Line splitting Left/Right header
                yield return DrawHelper.AddLine(Doc, blk,
                   0,
                   y + cellHeight * vscale / 2.0,
                   - RightHeaderWidth * 1.1,
                   y + cellHeight * vscale / 2.0,
                   tableLayer);
                // Left section
                yield return DrawHelper.AddText(Doc, blk,
                   - RightHeaderWidth * 0.95,
                   y + cellHeight * vscale / 4.0,
                   LeftHeader,
                   labellyr,
                   labelstyle,
                   VdConstHorJust.VdTextHorLeft,
                   VdConstVerJust.VdTextVerBaseLine);
                // Right Section
                yield return DrawHelper.AddText(Doc, blk,
                   - RightHeaderWidth * 0.95,
                   y + cellHeight * vscale * 3.0 / 4.0,
                   RightHeader,
                   labellyr,
                   labelstyle,
                   VdConstHorJust.VdTextHorLeft,
                   VdConstVerJust.VdTextVerBaseLine);
                // Legend sample beside the Left label at a quarter of the cell height, in the
                // layer's own line type. Example: with a RightHeaderWidth of 5 it runs from x = -2
                // to x = -0.5, while the divider sits at -5.5 and the labels start at -4.75.
                yield return DrawHelper.AddLine(Doc, blk,
                   - RightHeaderWidth * 0.4,
                   y + cellHeight * vscale / 4.0,
                   - RightHeaderWidth * 0.1,
                   y + cellHeight * vscale / 4.0,
                   tableLayer);
                // Legend sample beside the Right label at three quarters of the cell height; it
                // gets the dashed pen that DrawLines uses for the right side.
                var rOutline = DrawHelper.AddLine(Doc, blk,
                   - RightHeaderWidth * 0.4,
                   y + cellHeight * vscale * 3.0 / 4.0,
                   - RightHeaderWidth * 0.1,
                   y + cellHeight * vscale * 3.0 / 4.0,
                   tableLayer);
                // Ten times the horizontal scale, the same value DrawLine gives the polylines, so
                // the legend dashes match the plotted lines.
                rOutline.LineTypeScale = hscale * 10.0;
                rOutline.LineType = Doc.LineTypes.FindName(VDHelper.GetPenStyleName(Constants.PenStyleConstant.Dash));
                yield return rOutline;

                // One divider is drawn for each distinct chainage in the window, taken from PVI2
                // points and from the road's own chainages.
                var chainages = GetChainages(startChainage, endChainage);
                foreach (var chainage in chainages)
                {
                    yield return DrawHelper.AddLine(Doc, blk,
                       (chainage - startChainage) * Settings.HorizontalScale,
                       y,
                       (chainage - startChainage) * Settings.HorizontalScale,
                       y + cellHeight * vscale,
                       tableLayer);
                }
            }

            using (var blk = new vdBlock())
            {
                // Half the cell height, which is exactly where DrawLine plots a cross fall of
                // zero.
                var cellMidPt = y + cellHeight * vscale / 2.0;
                yield return DrawHelper.AddLine(Doc, blk,
                   0,
                   cellMidPt,
                   (endChainage - startChainage) * hscale,
                   cellMidPt,
                   tableLayer);

                var superE = Road.SuperElevations;

                // Labels are emitted before the polylines.
                foreach (var figure in DrawStrings(y, cellHeight, startChainage, endChainage, superE))
                    yield return figure;

                foreach (var figure in DrawLines(y, cellHeight, startChainage, endChainage, superE))
                    yield return figure;
            }
        }

        /// <summary>
        /// Merges the PVI2 chainages with the road chainages for which IsWithinRange is true. The
        /// SortedSet keeps them ascending and drops duplicates.
        /// </summary>
        private IEnumerable<double> GetChainages(double startChainage, double endChainage)
        {
            var SECHs = GetAllSECHs(startChainage, endChainage);

            foreach(var ch in Road.GetChainages().Where(ch => ch.IsWithinRange(startChainage, endChainage)))
                SECHs.Add(ch);

            return SECHs;
        }
        private SortedSet<double> GetAllSECHs(double startCh, double endCH)
        {
            var chainages = new SortedSet<double>();

            // A null RoadString gives an empty set. PVI2 chainages equal to either bound are kept.
            foreach (var vc in RoadString?.VertCurves ?? new List<IVertCurve>())
            {
                if (vc.PVI2.Chainage < startCh || vc.PVI2.Chainage > endCH)
                    continue;
                chainages.Add(vc.PVI2.Chainage);
            }

            return chainages;
        }

        /// <summary>
        /// Builds the label list for both sides, then centres each label on its span clipped to the
        /// window. Example: a span from 100 to 200 in a window starting at 150 clips to 150..200
        /// and centres at 175, so x = 25 times the horizontal scale.
        /// </summary>
        private IEnumerable<vdFigure> DrawStrings(double y, double cellHeight, double startChainage, double endChainage
            , ISuperElevation superE)
        {
            // GetDrawItems assigns its own copy of this parameter before reading it, so this null
            // is never read and stays null here.
            ISuperElevationItem startSectionItem = null;
            var drawingItems = new List<SEDrawingSet>();
            // The left side goes first, so the right pass can find and share the spans it
            // recorded.
            GetDrawItems(drawingItems, RoadOffsetDir.Left, superE, startSectionItem);
            GetDrawItems(drawingItems, RoadOffsetDir.Right, superE, startSectionItem);

            // Labels sit at 97% or 3% of the scaled cell height, just inside its top and bottom
            // edges.
            var cellTop = y + cellHeight * Settings.VerticalScale * 0.97;
            var cellBottom = y + cellHeight * Settings.VerticalScale * 0.03;
            var tableTLayer = GetLayer(TextLayerEnum.TableText);
            var tableTStyle = GetTextStyle(TextLayerEnum.TableText);

            using (var blk = new vdBlock())
            {
                foreach (var item in drawingItems)
                {
                    double start = Math.Max(startChainage, item.startX);
                    double end = Math.Min(endChainage, item.endX);
                    // A span that touches the window at a single chainage still passes, because
                    // equal ends are accepted.
                    if (end >= start)
                    {
                        var locationMidPt = (start + end) / 2.0;
                        var yCoordinate = 0.0;
                        var txtJustified = item.VertJustified;
                        // A constant cross fall goes to the top when positive and to the bottom
                        // when zero or negative. A rate follows the justification GetDrawItems
                        // chose from its average cross fall. In both cases the text justification
                        // matches the chosen edge.
                        if (item.Unit == SEDrawingLabel.SuperE)
                            yCoordinate = item.value > 0 ? cellTop : cellBottom;
                        else
                            yCoordinate = item.VertJustified == VdConstVerJust.VdTextVerTop ? cellTop : cellBottom;

                        yield return DrawHelper.AddText(Doc, blk,
                            (locationMidPt - startChainage) * Settings.HorizontalScale,
                            yCoordinate,
                            item.DisplayedValue,
                            tableTLayer,
                            tableTStyle,
                            VdConstHorJust.VdTextHorCenter,
                            txtJustified);
                    }
                }
            }
        }

        

        /// <summary>
        /// Appends the labels for one side. startSectionItem marks the first item of the current
        /// run of equal SuperE values, and a run ends at the item before the first different value.
        /// Example on the left with items (0, -0.02), (100, -0.02), (150, 0.03): at i = 2 it adds
        /// -0.02 over 0..100 and a rate of 0.05 / 50 = 0.001 per metre over 100..150, then starts a
        /// new run at 150.
        /// </summary>
        internal void GetDrawItems(List<SEDrawingSet> drawingItems, RoadOffsetDir dir, ISuperElevation superE, ISuperElevationItem startSectionItem)//left or right
        {
            // An empty result adds nothing for this side.
            var seLanes = superE.GetData(dir, SuperElevationEntry.CarriageWay, true);
            if (seLanes.Count == 0) return;
            startSectionItem = seLanes.First();// get initial point of lane;
            for (int i = 1; i < seLanes.Count; i++)
            {
                var currentItem = seLanes[i];
                // Equal values extend the current run; the comparison is exact on doubles.
                if (currentItem.SuperE == startSectionItem.SuperE) continue;
                switch (dir)
                {
                    case RoadOffsetDir.Left:
                        var dys = seLanes[i].Chainage - seLanes[i - 1].Chainage;
                        var dcf = seLanes[i].SuperE - seLanes[i - 1].SuperE;
                        // The sign of this average decides whether the rate label hangs from the
                        // top or sits at the bottom.
                        var cfAvg = (seLanes[i].SuperE + seLanes[i - 1].SuperE) / 2.0; //avg cross fall
                        drawingItems.Add(new SEDrawingSet(startSectionItem.SuperE, startSectionItem.Chainage, seLanes[i - 1].Chainage,
                            SEDrawingLabel.SuperE, startSectionItem.SuperE > 0 ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom));
                        drawingItems.Add(new SEDrawingSet(dcf / dys, seLanes[i - 1].Chainage, seLanes[i].Chainage,
                          SEDrawingLabel.SuperEPerM, cfAvg > 0 ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom)); //the middle might be just a horizontal line or a bending part of the carriageways
                        break;
                    case RoadOffsetDir.Right:
                        // The right run is matched against any recorded span, constant or rate,
                        // that contains the run's mid-chainage. List.Find returns the first such
                        // span.
                        var locationMidPt = (seLanes[i - 1].Chainage + startSectionItem.Chainage) / 2.0;
                        var drawn = drawingItems.Find(x => x.IsBetween(locationMidPt));
                        if (drawn != null && !drawn.IsEmpty)
                        {
                            // On an equal value the existing label is narrowed to the overlap of
                            // both spans, so one label serves both sides instead of two
                            // overlapping ones.
                            if (drawn.value == startSectionItem.SuperE)
                            {
                                drawn.startX = Math.Max(drawn.startX, startSectionItem.Chainage);
                                drawn.endX = Math.Min(drawn.endX, seLanes[i - 1].Chainage);
                            }
                            else
                            {
                                // On a different value, constant and rate labels are added just as
                                // for the left side.
                                dys = seLanes[i].Chainage - seLanes[i - 1].Chainage;
                                dcf = seLanes[i].SuperE - seLanes[i - 1].SuperE;
                                cfAvg = (seLanes[i].SuperE + seLanes[i - 1].SuperE) / 2.0;
                                drawingItems.Add(new SEDrawingSet(startSectionItem.SuperE, startSectionItem.Chainage, seLanes[i - 1].Chainage,
                                    SEDrawingLabel.SuperE, startSectionItem.SuperE > 0 ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom));
                                drawingItems.Add(new SEDrawingSet(dcf / dys, seLanes[i - 1].Chainage, seLanes[i].Chainage,
                                  SEDrawingLabel.SuperEPerM, cfAvg > 0 ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom)); //the middle might be just a horizontal line or a bending part of the carriageways
                            }
                        }
                        else
                        {
                            // When no span contains the midpoint, only the constant label is
                            // added; no rate label is recorded for this change.
                            drawingItems.Add(new SEDrawingSet(startSectionItem.SuperE, startSectionItem.Chainage, seLanes[i - 1].Chainage,
                                SEDrawingLabel.SuperE, startSectionItem.SuperE > 0 ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom));
                        }
                        break;
                }
                // The changed item opens the next run. During a transition each step therefore
                // closes a run that starts and ends at the same chainage.
                startSectionItem = currentItem;                            
            }

            var lastItem = seLanes.Last();

            // This is a reference comparison: nothing is added when the last item itself opened
            // the final run, as with a single-item list. Otherwise the final run closes at the
            // last chainage, with no rate label after it.
            if (lastItem != startSectionItem) // draw step forward for the last section.
            {
                switch (dir)
                {
                    case RoadOffsetDir.Left:
                        drawingItems.Add(new SEDrawingSet(startSectionItem.SuperE, startSectionItem.Chainage, lastItem.Chainage,
                            SEDrawingLabel.SuperE, startSectionItem.SuperE > 0 ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom));
                        break;
                    case RoadOffsetDir.Right:
                        // Repeats the in-loop matching with the branches in the other order: a
                        // different value adds a label, and an equal one narrows the existing
                        // span.
                        var locationMidPt = (lastItem.Chainage + startSectionItem.Chainage) / 2.0;
                        var drawn = drawingItems.Find(x => x.IsBetween(locationMidPt));
                        if (drawn != null && !drawn.IsEmpty)
                        {
                            if (drawn.value != startSectionItem.SuperE)
                                drawingItems.Add(new SEDrawingSet(startSectionItem.SuperE, startSectionItem.Chainage, lastItem.Chainage,
                                    SEDrawingLabel.SuperE, startSectionItem.SuperE > 0 ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom));
                            else
                            {
                                drawn.startX = Math.Max(drawn.startX, startSectionItem.Chainage);
                                drawn.endX = Math.Min(drawn.endX, lastItem.Chainage);
                            }
                        }
                        else
                        {
                            drawingItems.Add(new SEDrawingSet(startSectionItem.SuperE, startSectionItem.Chainage, lastItem.Chainage,
                                SEDrawingLabel.SuperE, startSectionItem.SuperE > 0 ? VdConstVerJust.VdTextVerTop : VdConstVerJust.VdTextVerBottom));
                        }
                        break;
                }
            }

            
        }

        private IList<ISuperElevationItem> RemoveLC(IList<ISuperElevationItem> seLanes)
        {
            var filteredList = seLanes.Where(i => i.Type != Engine.Superelevation.SuperEType.LC);
            return filteredList.ToList();
        }

        /// <summary>
        /// Left sides use a solid pen and right sides a dashed one. Carriageway lines go on the
        /// SuperElevation layer, and shoulder lines go on the ShoulderSE layer only when shoulders
        /// exist. A side with no data gives null and is skipped.
        /// </summary>
        private IEnumerable<vdFigure> DrawLines(double y, double cellHeight, double startChainage, double endChainage,
           ISuperElevation superE)
        {
            vdFigure vdl = DrawLine(y, cellHeight, startChainage, endChainage, superE.GetData(RoadOffsetDir.Left, SuperElevationEntry.CarriageWay, true),
               GetLayer(LineLayerEnum.SuperElevation), Constants.PenStyleConstant.Solid);
            if (vdl != null)
                yield return vdl;
            vdl = DrawLine(y, cellHeight, startChainage, endChainage, superE.GetData(RoadOffsetDir.Right, SuperElevationEntry.CarriageWay, true),
              GetLayer(LineLayerEnum.SuperElevation), Constants.PenStyleConstant.Dash);
            if (vdl != null)
                yield return vdl;

            if (_shoulderExists)
            {
                vdl = DrawLine(y, cellHeight, startChainage, endChainage, superE.GetData(RoadOffsetDir.Left, SuperElevationEntry.Shoulder, true),
                   GetLayer(LineLayerEnum.ShoulderSE), Constants.PenStyleConstant.Solid);
                if (vdl != null)
                    yield return vdl;

                vdl = DrawLine(y, cellHeight, startChainage, endChainage, superE.GetData(RoadOffsetDir.Right, SuperElevationEntry.Shoulder, true),
                  GetLayer(LineLayerEnum.ShoulderSE), Constants.PenStyleConstant.Dash);
                if (vdl != null)
                    yield return vdl;
            }
        }
        
        /// <summary>
        /// Plots one side's cross fall as a polyline in the row. Heights are in unscaled cell
        /// units: centre is half the cell, and each unit of SuperE moves the point by four cell
        /// heights. Example: with cellHeight 10, a value of 0.05 plots at 5 + 0.05 * 40 = 7, and
        /// plus or minus 0.125 reaches the cell edges. Returns null when the lane has no items.
        /// </summary>
        private vdFigure DrawLine(double y, double cellHeight, double startChainage, double endChainage,
           IList<ISuperElevationItem> lane, vdLayer lineLayer, Constants.PenStyleConstant style)
        {
            double hscale = Settings.HorizontalScale;
            double vscale = Settings.VerticalScale;
            double vmax = cellHeight * 4;
            double centre = cellHeight / 2.0;

            var allPoints = new List<PointD>();
            var points = new List<PointD>();
            foreach (var item in lane)
            {
                allPoints.Add(new PointD(item.Chainage, centre + item.SuperE * vmax));
            }

            if (allPoints.Count > 0)
            {
                points.Add(allPoints.First());
                for (int i = 1; i < allPoints.Count - 1;)
                {
                    // The second test needs a point i + 2 to exist; a backward step at the
                    // second-to-last point is kept as it is.
                    if (allPoints[i].X > allPoints[i + 1].X && i < allPoints.Count - 2)
                    {
                        var l0 = new LineD(allPoints[i - 1], allPoints[i]);
                        var l1 = new LineD(allPoints[i + 1], allPoints[i + 2]);
                        PointD vertexPt = default;
                        if (l0.Intersect(l1, out vertexPt))
                        {
                            points.Add(vertexPt);
                        }

                        i += 2;
                    }
                    else
                    {
                        points.Add(allPoints[i]);
                        i++;
                    }
                }
                points.Add(allPoints.Last());
                // Points with NaN coordinates are dropped before clipping so they never reach the
                // polyline.
                removeNaNPoints(points);

                var polypts = new Vertexes();
                // Clips each segment to the window. A segment starting at or before startChainage
                // contributes its interpolated point at x = 0. A segment reaching endChainage
                // contributes its interpolated point at the right edge, and any other contributes
                // its end point. Segments outside the window, or only touching it, add nothing.
                for (int i = 1; i < points.Count; i++)
                {
                    PointD prev = points[i - 1];
                    PointD curr = points[i];

                    double start = Math.Max(startChainage, prev.X);
                    double end = Math.Min(endChainage, curr.X);

                    if (end > start)
                    {
                        if (start == startChainage)
                        {
                            // Interpolate receives the fraction of the way from prev to curr at
                            // which startChainage falls.
                            var prt = new LineD(prev, curr).Interpolate((startChainage - prev.X) / (curr.X - prev.X));
                            polypts.Add(new gPoint(0, y + prt.Y * vscale));
                        }
                        if (end == endChainage)
                        {
                            var prt = new LineD(prev, curr).Interpolate((endChainage - prev.X) / (curr.X - prev.X));
                            polypts.Add(new gPoint((endChainage - startChainage) * hscale, y + prt.Y * vscale));
                        }
                        else
                        {
                            polypts.Add(new gPoint((curr.X - startChainage) * hscale, y + curr.Y * vscale));
                        }
                    }
                }

                using (var blk = new vdBlock())
                {
                    var pline = DrawHelper.AddPolyline(Doc, blk, polypts, lineLayer, VdConstSplineFlag.SFlagSTANDARD);
                    pline.LineType = Doc.LineTypes.FindName(VDHelper.GetPenStyleName(style));
                    pline.LineTypeScale = hscale * 10;
                    return pline;
                }
            }

            return null;
        }

        private static void removeNaNPoints(IList<PointD> pts)
        {
            // Walks backwards so that RemoveAt does not shift indices that are still to be
            // checked.
            for (int i = pts.Count - 1; i >= 0; i--)
            {
                if (Double.IsNaN(pts[i].X) || Double.IsNaN(pts[i].Y))
                    pts.RemoveAt(i);
            }
        }
    }
}
