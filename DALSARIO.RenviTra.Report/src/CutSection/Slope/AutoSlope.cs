/*
 * Traces an automatic side slope outward from a reference point, one ray segment at a time, until
 * a segment meets a terrain line or passes either end of the terrain. Each segment's direction and
 * length come from a pointer sequence built from the slope ratios, height limits, berm length and
 * the three drains held by the instance. The points are returned with a cut or fill
 * classification, and ExceedsTerrain records whether the trace stopped at a terrain end.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.RenviTra.Report.CutSection.Slope
{
    public class AutoSlope : ISlopeShape
    {
        readonly ISlopeDrain _slopeOutCutDrain, _slopeOutFillDrain, _slopeInDrain;

        private readonly TypicalSlope para;
        private readonly SegmentList segmentList;
        private readonly List<LineD> terrainLines;
        private readonly double topSoil;

        public AutoSlope(TypicalSlope para, ISlopeDrain slopeOutCutDrain, ISlopeDrain slopeOutFillDrain, ISlopeDrain slopeInDrain, bool legacyVDrainHandling, SegmentList segmentList, List<LineD> terrainLines, double topSoil)
        {
            _slopeOutCutDrain = slopeOutCutDrain;
            _slopeOutFillDrain = slopeOutFillDrain;
            _slopeInDrain = slopeInDrain;
            LegacyVDrainHandling = legacyVDrainHandling;

            this.para = para;
            this.segmentList = segmentList;
            this.terrainLines = terrainLines;
            this.topSoil = topSoil;
        }

        public bool ExceedsTerrain { get; private set; }
        /// <summary>
        /// This is only for auto slopes. VDrains will react differently
        /// For old generations of VDrains we want to navigate horizontally as soon as we meet the terrain without considering bench steps
        /// For new generations we want to use the normal slope handling
        /// </summary>
        public bool LegacyVDrainHandling { get; }

        #region Terrain methods
        public Tuple<List<PointD>, SlopeType> DrawAutoSlope(PointD reference, bool leftSide)
        {
            // Reset on each call so the flag reflects only the latest trace.
            ExceedsTerrain = false;
            var cutChainage = reference.Y;
            // Ground level under the reference X, less the topsoil depth; it seeds the pointer
            // sequence and decides cut versus fill.
            var terrainLevel = segmentList.Stab(reference.X, SegmentList.SegmentType.Terrain).FirstOrDefault() - topSoil;
            
            // The initial horizontal direction is -1 for the left side and +1 for the right.
            var pointerDirections = RayPointerDirection.GetPointersDirection(
                new CutFillInfo(para.CutSlopeRatio, para.FillSlopeRatio, para.SlopeInRatio),
                new AutoSlopeLimitingInfo(para.CutSlopeMaximumHeight, para.FillSlopeMaximumHeight, para.SlopeInMaximumHeight, para.BermLength, LegacyVDrainHandling, _slopeOutCutDrain, _slopeOutFillDrain, _slopeInDrain),
                new PointD(leftSide ? -1 : 1, 0), cutChainage, terrainLevel, Direction.Boundary, 1 /*scale*/);

            var pts = new List<PointD> { reference };
            
            while (true)
            {
                // The pointer's Z component becomes the Y offset of the next segment end in the 2D
                // section.
                var pD = pointerDirections.Current.Direction * pointerDirections.Current.Length;
                var endPt = pts.Last() + new PointD(pD.X, pD.Z);
                var ln = new LineD(pts.Last(), endPt);
                PointD iPt = default;

                // Nearest crossing of this segment with any terrain line whose start lies at least
                // 200 from the segment start, ordered by distance from that start.
                var nearestHit = (from t in terrainLines
                            where t.Intersect(ln, out iPt, 1)
                            where ln.StartPoint.Distance(t.StartPoint) >= 200// avoid the case where the slope generated in opposite direction is encountered with terrain which causes terminates. This refers to a cutChainage which is in a corner of the terrain.
                            select iPt)
                            .OrderBy(x => x.Distance(ln.StartPoint)).Cast<PointD?>().FirstOrDefault();

                var ept = endPt;
                bool intersected = false;
                if (nearestHit.HasValue)
                {
                    ept = nearestHit.Value;
                    intersected = true;
                }
                // Past the first terrain line's start: clip the segment at that X. For a segment
                // from X=10 to X=-10 with terrain starting at X=0, the fraction passed to
                // Interpolate is (0-10)/(-10-10)=0.5.
                if (ept.X < terrainLines.First().StartPoint.X)
                {
                    var percentage = (terrainLines.First().StartPoint.X - ln.StartPoint.X) / (ln.EndPoint.X - ln.StartPoint.X);
                    pts.Add(ln.Interpolate(percentage));
                    ExceedsTerrain = true;
                    break;
                }
                // Same clipping at the last terrain line's end X on the right side.
                if (ept.X > terrainLines.Last().EndPoint.X)
                {
                    var percentage = (terrainLines.Last().EndPoint.X - ln.StartPoint.X) / (ln.EndPoint.X - ln.StartPoint.X);
                    pts.Add(ln.Interpolate(percentage));
                    ExceedsTerrain = true;
                    break;
                }
                else
                    pts.Add(ept);
                // Stops at the first terrain hit; otherwise advances to the next pointer, so the
                // loop ends only on a hit or at a terrain end.
                if (intersected)
                    break;
                pointerDirections.MoveNext();
            }
            // Fill when the reference Y is above the terrain level, otherwise Cut; a reference Y
            // of 105 over terrain at 100 gives Fill.
            return Tuple.Create(pts.ToList(), cutChainage > terrainLevel ? SlopeType.Fill : SlopeType.Cut);
        }
        #endregion

    }
}
