/*
 * Builds the drawable cross-section of a road platform at one chainage. It takes the elevation
 * from the road string, picks an automatic slope or no slope, and has a RoadProfile produce the
 * platform outline, the cut and fill polygons and the earthworks polygons. Draw is a lazy
 * iterator, so its updates to the context, segment list, labeler and the drawer's own fields
 * happen only as far as the caller enumerates. Gradient labels are computed last from the X-sorted
 * profile points, merging collinear runs, and the platform outline is the final item yielded.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Report.CutSection.Slope;
using DALSARIO.OutputBase.Detailing;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities.Entity;
using System;
using System.Collections.Generic;
using System.Linq;


namespace DALSARIO.RenviTra.Report.CutSection
{
    public class InputBasedPlatformDrawer : BasePlatformDrawer, ICutSectionDrawer<RoadDrawingContext>
    {
        /// <summary>
        /// Earthworks polygons from the latest Draw; assigned only once enumeration has passed
        /// every cut and fill polygon.
        /// </summary>
        internal List<List<PointD>> subgradeThickness;
        /// <summary>
        /// Copies of the context's cut and fill totals, written after all cut and fill polygons
        /// have been yielded.
        /// </summary>
        internal double cutArea, fillArea;

        // Geometry Setting
        public bool ShouldDrawSubgrade { get; }
        public bool UseLegacyVDrain { get; }
        public ISlopeDrain SlopeOutCutDrain { get; }
        public ISlopeDrain SlopeOutFillDrain { get; }
        public ISlopeDrain SlopeInDrain { get; }
        public RoadProfile RProfile { get; private set; }
        /// <summary>
        /// Overwritten from the context on each Draw; it chooses between percentage and ratio
        /// labels.
        /// </summary>
        public GradientTypes GradientType;

        public InputBasedPlatformDrawer(bool userLegacyVDrain, ISlopeDrain slopeoutCutDrain,
            ISlopeDrain slopeoutfillDrain, ISlopeDrain slopeInDrain,
            bool shouldDrawSubgrade = false)
        {
            this.UseLegacyVDrain = userLegacyVDrain;
            this.SlopeOutCutDrain = slopeoutCutDrain;
            this.SlopeOutFillDrain = slopeoutfillDrain;
            this.SlopeInDrain = slopeInDrain;
            this.ShouldDrawSubgrade = shouldDrawSubgrade;
        }

        public IEnumerable<VGeometry> Draw(RoadDrawingContext context)
        {
            var labeler = context.Labeler;
            var segmentList = context.SegmentList;
            var roadString = context.RoadString;
            var chainage = context.Chainage;
            var canvas = context.Canvas;
            var gridStep = context.ZInterval;
            GradientType = context.GradientType;

            // A chainage at or beyond the string length yields nothing and leaves the context
            // unchanged.
            if (chainage >= roadString.Length)
            {
                yield break;
            }

            var profilePoints = new List<PointD>();

            // A single topsoil depth, taken from the first boundary cut or 0 when there is none,
            // is applied to every terrain segment.
            var topsoilDepth = context.BoundaryCuts.FirstOrDefault()?.TopSoilDepth ?? 0;
            var terrainProfileCut2Ds = segmentList.GetSegments(SegmentList.SegmentType.Terrain).Select((LineD l1) => new TerrainProfileCut2D(l1, topsoilDepth)).ToList();
            // === Calculate Slope from Road String

            double wayPointElevation = roadString.GetElevation(chainage);
            // The centre point at X 0 uses the string elevation times 1000. It is merged into the
            // profile points used for the outline and the gradient labels.
            profilePoints.Add(new PointD(0, wayPointElevation * 1000));
            labeler.Mark(0);

            // With no terrain these bounds stay unbounded; otherwise they span the endpoints of
            // the stripped terrain lines.
            double minX = double.NegativeInfinity;
            double maxX = double.PositiveInfinity;
            if (terrainProfileCut2Ds.Any())
            {
                labeler.Mark(terrainProfileCut2Ds.First().StrippedOGL.StartPoint.X);
                labeler.Mark(terrainProfileCut2Ds.Last().StrippedOGL.EndPoint.X);

                minX = terrainProfileCut2Ds.SelectMany((TerrainProfileCut2D l) => new[] { l.StrippedOGL.StartPoint, l.StrippedOGL.EndPoint }).Min((PointD p) => p.X);
                maxX = terrainProfileCut2Ds.SelectMany((TerrainProfileCut2D l) => new[] { l.StrippedOGL.StartPoint, l.StrippedOGL.EndPoint }).Max((PointD p) => p.X);
            }

            double topsoil = context.BoundaryCuts.Any() ? context.BoundaryCuts.First().TopSoilDepth : 0;
            // Autoslope only takes effect when terrain segments exist, because AutoSlope is built
            // from the stripped terrain lines.
            var slope = (context.Autoslope && terrainProfileCut2Ds.Any()) ?
            (ISlopeShape)new Slope.AutoSlope(context.EW3DTypicalSlope,
                SlopeOutCutDrain,
                SlopeOutFillDrain,
                SlopeInDrain,
                UseLegacyVDrain,
                segmentList,
                terrainProfileCut2Ds.Select((TerrainProfileCut2D l1) => l1.StrippedOGL).ToList(), topsoil)
                : new NoSlope();


            this.RProfile = new RoadProfile(roadString, chainage, slope, terrainProfileCut2Ds, minX, maxX);

            // The warning flag is only ever set here, never cleared, so it can persist from
            // earlier calls on the same context.
            var profile = this.RProfile.GetProfile(out var outOfRange).ToList();
            if (outOfRange)
            {
                context.WarningMessage = true;
            }

            // LINQ Max and Min throw on an empty sequence, so the profile must contain at least
            // one range with points.
            double top = profile.Max((DimensionRange p) => p.AllPoints.Max((PointD pt) => pt.Y));
            double left = profile.Min((DimensionRange p) => p.AllPoints.Min((PointD pt) => pt.X));

            // Top and Left can only move outward, so a context shared across sections keeps the
            // extreme bounds.
            context.Top = Math.Max(context.Top, top);
            context.Left = Math.Min(context.Left, left);

            // Points from all ranges are chained in order, so segments also join the last point of
            // one range to the first point of the next.
            var query = profile.SelectMany((DimensionRange p) => p.AllPoints).Pairwise((PointD p1, PointD p2) => new LineD(p1, p2));
            using (var enumerator = query.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LineD item = enumerator.Current;
                    segmentList.AddSegment(item, SegmentList.SegmentType.Platform);

                    // Marks where sloped segments cross grid levels strictly between their ends.
                    // Example with gridStep 500 and Y from 1200 to 2600: floor 3, ceil 6, giving
                    // levels 1500, 2000 and 2500.
                    if (item.Type != LineType.Horizontal && gridStep > 0)
                    {
                        var yMin = Math.Min(item.StartPoint.Y, item.EndPoint.Y);
                        var yMax = Math.Max(item.StartPoint.Y, item.EndPoint.Y);
                        var floor = (int)(yMin / gridStep) + 1;
                        var ceil = (int)Math.Ceiling(yMax / gridStep);
                        for (int i = floor; i < ceil; i++)
                        {
                            var yLine = i * gridStep;
                            PointD intersection = new PointD();
                            item.IntersectAny(new LineD(0, yLine, 100, yLine), out intersection);
                            labeler.Mark(intersection.X);
                        }
                    }
                }
            }

            foreach (var pt1 in profile.SelectMany((DimensionRange p) => p.AllPoints))
            {
                labeler.Mark(pt1.X);
            }


            profilePoints.AddRange(profile.SelectMany(dr => dr.AllPoints));
            // Sorting by X lets the outline and the gradient walk run left to right.
            profilePoints = profilePoints.OrderBy(pt => pt.X).Distinct().ToList();

            // The totals are reset before accumulating, so if enumeration stops early they hold
            // only the polygons yielded so far.
            context.FillArea = context.CutArea = 0;

            foreach (var (poly, cut) in this.RProfile.GetCutFillAreas())
            {
                var polyhatch = SetPolyHatchForCutArea(cut ? CutFillEnum.Cut : CutFillEnum.Fill, poly, canvas);

                if (cut)
                    context.CutArea += poly.Area;
                else
                    context.FillArea += poly.Area;

                yield return polyhatch;
            }
            // Reached only after the loop has finished, so these fields are updated only by a full
            // pass over the cut and fill polygons.
            this.cutArea = context.CutArea;
            this.fillArea = context.FillArea;

            subgradeThickness = this.RProfile.GetEartworksVolumes().ToList();
            foreach (var list in subgradeThickness)
            {
                yield return canvas.CreatePolygonWithoutHatch(list, LineLayerEnum.Earthworks);
            }

            // Consecutive points become earthworks segments. Edges whose ends share an X are
            // skipped, and the Double.Epsilon tolerance makes that an exact comparison.
            foreach (var pointDs in subgradeThickness)
            {
                if (pointDs.Count == 0) continue;
                for (int i = 0; i < pointDs.Count - 1; i++)
                {
                    if (DALSARIO.Geometry.Epsilon.IsEqual(pointDs[i].X, pointDs[i + 1].X, Double.Epsilon)) continue;
                    segmentList.AddSegment(new LineD(pointDs[i], pointDs[i + 1]), SegmentList.SegmentType.Earthworks);
                }
            }

            // Plot Subgrade Polygon fill
            if (this.ShouldDrawSubgrade)
            {
                // Filled subgrade polygons are extra output drawn over the outlines already
                // yielded for the same point lists.
                foreach (var poly in this.subgradeThickness)
                {
                    yield return canvas.CreatePolygon2(poly, SolidLayerEnum.Subgrade);
                }
            }

            EpsilonObj epsilonObj = new EpsilonObj(1e-6);
            // Walks the sorted points and extends a run while the slope is unchanged. Example with
            // points (0,0), (10,1), (20,2), (30,2): the run grows to 0–20 at slope 0.1, then the
            // flat step labels it "10.0%" at (10,1), and the final flat run gets no label.
            if (profilePoints.Count > 1)
            {
                var gradient = new LineD(profilePoints[0], profilePoints[1]);
                foreach (var point in profilePoints.Skip(2))
                {
                    // Discard collinear points
                    var extended = new LineD(gradient.EndPoint, point);

                    var gradient1 = gradient.Gradient();
                    if (epsilonObj.IsValueZero(gradient1 - extended.Gradient()))
                    {
                        gradient = new LineD(gradient.StartPoint, point);
                        continue;
                    }

                    // Flat runs and runs whose ends share an X get no label.
                    if (!epsilonObj.IsValueZero(gradient1) &&
                        gradient.StartPoint.X != gradient.EndPoint.X)
                    {
                        // Plot Gradient
                        string grad = CreateGradientLabel(gradient1, this.GradientType);
                        // The text is rotated by the arctangent of the gradient so it lies along
                        // the run.
                        double angle = Math.Atan(gradient1);
                        var t1 = canvas.CreateText(gradient.MidPoint, grad, TextLayerEnum.Gradient, angle);
                        yield return t1;
                    }
                    gradient = extended;


                }

                // Plot Gradient to End of String
                var finalGradient = gradient.Gradient();
                if (!epsilonObj.IsValueZero(finalGradient) &&
                    gradient.StartPoint.X != gradient.EndPoint.X)
                {
                    var finalGrad = CreateGradientLabel(finalGradient, this.GradientType);
                    var finalAngle = Math.Atan(finalGradient);
                    var finalText = canvas.CreateText(gradient.MidPoint, finalGrad, TextLayerEnum.Gradient,
                        finalAngle);
                    yield return finalText;
                }
            }


            // The platform outline is always the last item, built from the merged and sorted
            // points.
            yield return canvas.CreatePolygonWithoutHatch(profilePoints, LineLayerEnum.Platform);

        }

    
        /// <summary>
        /// For Instance: Create 1% for 0.01
        /// </summary>
        private string CreateGradientLabel(double gradient, GradientTypes gradientType)
        {
            // The sign is dropped: 0.05 or -0.05 gives "5.0%", and in ratio form "1:20.0". Callers
            // never pass a zero gradient, so the division is always finite.
            if (gradientType == GradientTypes.Percentage)
            {
                return ((Math.Abs(gradient)) * 100).ToString("0.0") + "%";
            }

            return "1:" + (1 / Math.Abs(gradient)).ToString("0.0");

        }

     
    }
}
