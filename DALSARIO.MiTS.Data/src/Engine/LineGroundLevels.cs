/*
 * Turns terrain cut sections into ground-level profiles for road lines. Compute has the generator
 * cut every container's CutLine in one call. AddStartEnd then pads each section in place with
 * boundary lines whose Z is NaN. Compute walks each road's sections in step with the road's own
 * segments. For every distinct platform-line endpoint it emits a (position, level) pair, where the
 * position is a fraction of the road's design length.
 */
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Networks.Data;
using DALSARIO.Utilities.Extension;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine
{
    public class LineGroundLevels
    {
        private readonly CutSectionGenerator _generator;

        public LineGroundLevels(CutSectionGenerator generator)
        {
            _generator = generator;
        }

        /// <summary>
        /// Roads whose first section is missing or has no terrain lines, and roads with
        /// user-defined levels, get no entry. A road Engine that appears twice makes Dictionary.Add
        /// throw.
        /// </summary>
        public Dictionary<T, List<PointD>> Compute<T>(IEnumerable<LineContainer<T>> Lines) where T : IBareLine2D
        {
            var ln = Lines.ToArray();
            // All cut lines go to the generator together, and each road's sections are then looked
            // up by its own CutLine.
            var x = _generator.Generate(ln.Select(d => d.CutLine).ToList());
            AddStartEnd(x.SelectMany(c => c.Value));
            var outp = new Dictionary<T, List<PointD>>();

            foreach (var road in ln)
            {
                var vals = new List<PointD>();
                var enm = x[road.CutLine].GetEnumerator();
                // The enumerator is advanced by hand so that sections can be shared across
                // consecutive road segments rather than restarted per segment.
                enm.MoveNext();
                if (enm.Current == null || enm.Current.TerrainLines == null || !enm.Current.TerrainLines.Any()) continue;
                if (!road.HasUserDefinedGL)
                {
                    double runningRoadLength = 0;
                    double roadDesingLength = road.Engine.Length;
                    foreach (var roadLine in road.Engine.Points.Pairwise((p1, p2) => new LineD(p1, p2)))
                    {
                        double segmentLength = roadLine.Length;
                        // A segment's share of the whole road, e.g. 40 of 100 gives 0.4.
                        double length = segmentLength / roadDesingLength;
                        // Every section consumed for this segment is measured from this same
                        // origin.
                        var a = enm.Current.FirstTerrianLine.StartPoint.ToPointD();
                        double b = 0;
                        bool gone = true;
                        // Sections are consumed until one reaches the segment's length, with a
                        // 1e-6 tolerance, or until the sections run out.
                        while (b < segmentLength - 0.000001 && gone)
                        {
                            b = enm.Current.LastTerrianLine.EndPoint.ToPointD().Distance(a);
                            foreach (var p in enm.Current.PlatformLines.SelectMany(l => new[] { l.StartPoint, l.EndPoint }).Distinct())
                            {
                                double dist = p.ToPointD().Distance(a);
                                // With running length 0.6, share 0.4 and segment length 40, a
                                // point 20 from the origin lands at 0.6 + 0.5 * 0.4 = 0.8. Heights
                                // taken from padded lines are NaN.
                                double pos = runningRoadLength + (dist / segmentLength) * length;

                                vals.Add(new PointD(pos, p.Z));
                            }
                            // The && keeps Current from being read after MoveNext has returned
                            // false.
                            gone = enm.MoveNext() && enm.Current.TerrainLines.Any();
                        }
                        // Once sections are exhausted, later road segments are skipped, but the
                        // values gathered so far are still stored below.
                        if (!gone) break;
                        runningRoadLength += length;
                    }
                    outp.Add(road.Engine, vals);
                }
            }
            return outp;
        }

        private void AddStartEnd(IEnumerable<PlatformTerrainSection> sections)
        {
            foreach (var section in sections)
            {
                if (section.PlatformLines.Any())
                {
                    if (section.FirstLinePoint.HasValue)
                    {
                        var s = section.FirstPlatformLine.StartPoint;
                        // FirstPlatformLine is read before the insert, so the new line joins the
                        // boundary point to the original first platform line. The same Line3D
                        // instance goes into both lists.
                        var line = new Line3D(new Point3D(section.FirstLinePoint.Value, double.NaN), s);
                        section.PlatformLines.Insert(0, line);
                        section.TerrainLines.Insert(0, line);
                    }
                    if (section.LastLinePoint.HasValue)
                    {
                        var s = section.LastPlatformLine.EndPoint;
                        var line = new Line3D(s, new Point3D(section.LastLinePoint.Value, double.NaN));
                        section.PlatformLines.Add(line);
                        section.TerrainLines.Add(line);
                    }
                }
                // This runs whether or not the section has platform lines, adding a line that
                // spans the two boundary points directly.
                if (section.FirstLinePoint.HasValue && section.LastLinePoint.HasValue)
                {
                    var line = new Line3D(new Point3D(section.FirstLinePoint.Value, double.NaN), new Point3D(section.LastLinePoint.Value, double.NaN));
                    section.PlatformLines.Add(line);
                    section.TerrainLines.Add(line);
                }
            }
        }
    }
}
