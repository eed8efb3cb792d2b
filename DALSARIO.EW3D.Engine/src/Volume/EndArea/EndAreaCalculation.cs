/*
 * Computes end-area volumes between successive cut lines. Execute preprocesses the lines, then
 * walks the segments in order, reusing each segment's To areas as the next segment's From areas so
 * each line is measured once. For every segment it gets per-boundary areas at both ends and
 * expands them with swell and shrink factors. It then calls CalculateVolumes for each boundary
 * mark and once more for the null mark; each call averages end areas over the segment length and
 * adds raw, adjusted and curve-corrected volumes. Factors come from the boundary with the matching
 * mark, else from the material, and Result is set only after all segments finish.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Async;

namespace DALSARIO.EW3D.Engine.Volume.EndArea
{
    public class EndAreaCalculation : IProgressMonitored
    {
        private readonly ICutLineAreaProvider _areaCompute;
        private readonly IEndAreaDefinition _definition;
        private readonly BoundaryCollection _boundaryCollection;
        private readonly Material _material;

        public EndAreaCalculation(ICutLineAreaProvider areaCompute, IEndAreaDefinition definition, 
            BoundaryCollection boundary,Material material)
        {
            _areaCompute = areaCompute;
            _definition = definition;
            _boundaryCollection = boundary;
            _material = material;
        }

        public EndAreaOutputs Result { get; private set; }

        public void Execute(CalculationContext context)
        {
            EndAreaOutputs res = new EndAreaOutputs { Outputs = new List<EndAreaOutput>(), Definition = _definition };

            List<CutLineAreasWithExpansion> prevExpansion = null;

            CutLineAreaData prevData = null;
            List<EndAreaSegment> segments = _definition.GetSegments().ToList();

            context.Description = "Calculating cut section areas...";

            // Only the From lines and the last segment's To line are preprocessed, so GetAreas on
            // any other To line relies on that line also being the next segment's From line. With
            // no segments, an empty set is passed.
            _areaCompute.PreProcess(segments.Select(s => s.From.Line).Concat(!segments.Any() ? Enumerable.Empty<LineD>() : new [] { segments.Last().To.Line}));

            for (int i = 0; i < segments.Count; i++)
            {
                context.Description = "Calculating segment " + i + "/" + segments.Count;

                EndAreaSegment endAreaSegment = segments[i];
                // Only the first segment computes its From areas; later segments reuse the
                // previous To areas carried forward below.
                if (prevExpansion == null)
                {
                    prevData = _areaCompute.GetAreas(endAreaSegment.From);
                    prevExpansion = GetExpansion(GetAreas(prevData), endAreaSegment.From.Mark);
                }

                var data = _areaCompute.GetAreas(endAreaSegment.To);
                List<CutLineAreasWithExpansion> curExpansion = GetExpansion(GetAreas(data), endAreaSegment.To.Mark);

                EndAreaOutput endAreaOutput = new EndAreaOutput
                {
                    From = prevExpansion,
                    To = curExpansion,
                    Volumes = new List<CutLineAreas>(),
                    AdjustedVolumes = new List<CutLineAreas>(),
                    CurveCorrectedVolumes = new List<CutLineAreas>()
                };

                foreach (var bMark in endAreaOutput.BoundaryMarks)
                {
                    CalculateVolumes(endAreaSegment, prevExpansion, curExpansion, bMark, prevData, data, endAreaOutput);
                }
                // A pass with a null mark runs after the named marks, matching the null-mark entry
                // GetAreas appends for every line.
                CalculateVolumes(endAreaSegment, prevExpansion, curExpansion, null, prevData, data, endAreaOutput);

                res.Outputs.Add(endAreaOutput);
                // The To side becomes the next segment's From side.
                prevData = data;
                prevExpansion = curExpansion;
            }

            Result = res;
        }

        private void CalculateVolumes(EndAreaSegment segment, List<CutLineAreasWithExpansion> a1, List<CutLineAreasWithExpansion> a2, string boundaryMark,
            CutLineAreaData prevData, CutLineAreaData data, EndAreaOutput res)
        {
            // cutItems and the current sums come from a1, the From line; fillItems and the prev
            // sums come from a2, the To line. Only the sum of each pair feeds the average.
            var cutItems = a1.Where(area => area.Basic.BoundaryMark == boundaryMark).ToList();
            var fillItems = a2.Where(area => area.Basic.BoundaryMark == boundaryMark).ToList();

            var currentCut = cutItems.Sum(area => area.Basic.Cut);
            double prevCut = fillItems.Sum(area => area.Basic.Cut);
            var currentFill = cutItems.Sum(area => area.Basic.Fill);
            double prevFill = fillItems.Sum(area => area.Basic.Fill);
            var currentTopSoil = cutItems.Sum(area => area.Basic.TopSoil);
            double prevTopSoil = fillItems.Sum(area => area.Basic.TopSoil);

            
            // Average end area: From and To areas of 20 and 30 over a length of 10 give (20 + 30)
            // * 10 / 2 = 250.
            CutLineAreas volume = new CutLineAreas(boundaryMark,
                CalculateVolume(currentCut, prevCut, segment.Length),
                CalculateVolume(currentFill, prevFill, segment.Length),
                CalculateVolume(currentTopSoil, prevTopSoil, segment.Length));
            var expansion = GetExpansion(volume, boundaryMark);

            CutLineAreas adjustedVolume = new CutLineAreas(boundaryMark, expansion.Adjusted.Cut,
                expansion.Adjusted.Fill, expansion.Adjusted.TopSoil);

            // The curve correction works on the shapes filtered to this mark, not on the summed
            // areas.
            var prevFiltered = prevData.Filter(boundaryMark);
            var dataFiltered = data.Filter(boundaryMark);

            CutLineAreas correction = CalculateCorrection(segment, prevFiltered, dataFiltered, boundaryMark);

            // FirstOrDefault takes the first boundary with this mark, whereas GetExpansion uses
            // SingleOrDefault, which throws if two boundaries share a mark.
            double ssFactor = _boundaryCollection.FirstOrDefault(bb => bb.Mark == boundaryMark)?.SoilSwellFactor ?? _material.SoilSwellFactor;
            double shrinkFactor = _boundaryCollection.FirstOrDefault(bb => bb.Mark == boundaryMark)?.SoilShrinkFactor ?? _material.SoilShrinkFactor;
            // The correction is scaled by hand: cut is multiplied by the swell factor, fill is
            // divided by the shrink factor, and topsoil is unscaled. For example, a cut correction
            // of 5 with swell 1.2 adds 6.
            CutLineAreas adjustedCorrectedVolume = new CutLineAreas(boundaryMark, expansion.Adjusted.Cut + correction.Cut * ssFactor, expansion.Adjusted.Fill + correction.Fill / shrinkFactor,
                expansion.Adjusted.TopSoil + correction.TopSoil);

            //foreach Boundary Mark
            var lst = res.Volumes.SingleOrDefault(vol => vol.BoundaryMark == boundaryMark);
            // A mark already present in Volumes has this result added into its existing entries;
            // SingleOrDefault throws if the mark occurs more than once.
            if (lst == null)
            {
                res.Volumes.Add(volume);
                res.AdjustedVolumes.Add(adjustedVolume);
                res.CurveCorrectedVolumes.Add(adjustedCorrectedVolume);
            }
            else
            {
                lst.Add(volume);
                res.AdjustedVolumes.SingleOrDefault(vol => vol.BoundaryMark == boundaryMark).Add(adjustedVolume);
                res.CurveCorrectedVolumes.SingleOrDefault(vol => vol.BoundaryMark == boundaryMark).Add(adjustedCorrectedVolume);
            }
        }

        private CutLineAreas CalculateCorrection(EndAreaSegment segment, CutLineAreaData a1, CutLineAreaData a2, string boundaryMark)
        {
            // Without curve correction, a zero correction leaves the curve-corrected volumes equal
            // to the adjusted ones.
            if (_definition.IncludeCurveCorrection)
            {
                var corrector = new CurvatureCorrection(segment, a1, a2, boundaryMark);
                return corrector.Calculate();
            }
            return new CutLineAreas(boundaryMark, 0, 0, 0);
        }

        private static CutLineAreas GetAreas(CutLineAreaData data, string bMark)
        {
            // Each area is the sum of the filtered shapes' areas for that mark; a mark with no
            // shapes gives 0.
            var filtered = data.Filter(bMark);
            return new CutLineAreas(bMark,
                filtered.CutShapes.Sum(s => s.Area()),
                filtered.FillShapes.Sum(s => s.Area()),
                filtered.TolSoilPolygon3D.Sum(s => s.Area()));
        }

        private static List<CutLineAreas> GetAreas(CutLineAreaData data)
        {
            // Collects the distinct non-null marks across cut, fill and topsoil shapes, so a mark
            // that appears only in topsoil still gets an entry.
            var res = data.CutShapes.Where(dt => dt.BoundaryMarks != null).Concat(data.FillShapes.Where(dt => dt.BoundaryMarks != null))
                .Concat(data.TolSoilPolygon3D.Where(dt => dt.BoundaryMarks != null))
                .Select(dt => dt.BoundaryMarks).Distinct().ToList()
                .Select(bMark => GetAreas(data, bMark)).ToList();
            // Appends exactly one null-mark entry after the named marks.
            foreach (var bMark in new string[]
            {
                null
            })
            {
                res.Add(GetAreas(data, bMark));
            }

            return res;
        }

        private List<CutLineAreasWithExpansion> GetExpansion(List<CutLineAreas> areas, string cutLineMark)
        {
            return areas.Select(area => GetExpansion(area, cutLineMark)).ToList();
        }

        private CutLineAreasWithExpansion GetExpansion(CutLineAreas area, string cutLineMark)
        {
            double ssFactor = _boundaryCollection.SingleOrDefault(bb => bb.Mark == area.BoundaryMark)?.SoilSwellFactor ?? _material.SoilSwellFactor;
            double shrinkFactor = _boundaryCollection.SingleOrDefault(bb => bb.Mark == area.BoundaryMark)?.SoilShrinkFactor ?? _material.SoilShrinkFactor;
            return new CutLineAreasWithExpansion(area, cutLineMark, ssFactor, shrinkFactor);
        }

        private static double CalculateVolume(double from, double to, double length)
        {
            // Trapezoid rule: the mean of the two end values times the length between them.
            return (from + to) * length / 2;
        }
    }
}
