/*
 * Snap-rounds every road platform together with the boundary shapes, then rebuilds the platforms
 * from the result. Platforms are flattened into one list, scaled by 1000, snapped by
 * PlatformGenHelper and scaled back, and each takes its heights from its original plane. A second
 * pass walks the same groups in the same order, drops platforms that fail the plane check, splits
 * the rest through PolygonSanitizer and replaces each group. The snapped boundaries are returned,
 * or the original shapes when none come back.
 */
using System;
using System.Collections.Generic;
using DALSARIO.EW3D.Data.Entities;
using System.Linq;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.Geometry;
using DALSARIO.Road.Data;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Utilities.Extension;
using DALSARIO.BrivoVik;

namespace DALSARIO.Road.Engine
{
    public class PlatformSnapRounder
    {
        private readonly Input _ewPara;
        private RoadGeneralParams _roadPara;
        private readonly IEnumerable<Boundary> _boundaries;

        public PlatformSnapRounder(RoadParameters para, IEnumerable<Boundary> boundaries)
        {
            _ewPara = para.EarthWorks.Input;
            _roadPara = para.General;
            _boundaries = boundaries;
        }

        public List<PolygonD> SnapRoundPlatforms(RoadPlatforms allPlatforms, double toleranceForInvalidPlane = double.NaN)
        {
            // The loop further down consumes this list again through a running index, so both
            // walks must enumerate Data in the same order.
            var all = allPlatforms.Data.SelectMany(l => l.Value).ToList();
            double tolerance = _roadPara.FollowEWPixel ? _ewPara.Tolerance : _roadPara.PixelSize;
            PlatformGenHelper.SnapRoundingResult snapResult = default;

            var snapped = new List<PolygonD>();
            // A zero tolerance skips snapping and only scales the points, so the division by 1000
            // below still restores them.
            if (tolerance == 0)
            {
                snapped = all.Select(plt => new PolygonD(plt.Shape.PointList.Select(pt => pt * 1000.0).ToList())).ToList();
            }
            else
            {
                snapResult = PlatformGenHelper.PerformSnapRounding(tolerance,
                    all.Select(plt => new PolygonD(plt.Shape.PointList.Select(pt => pt * 1000.0).ToList())).ToList(),
                    _boundaries.Select(b => b.Shape).ToList());
                snapped = snapResult.SnappedPlatforms;
            }
            
            for (var i = 0; i < snapped.Count; i++)
            {
                var origPlt = all[i];
                var pts = new List<Point3D>();
                // Each scaled-back point takes its Z from the original platform's GetZ, so a moved
                // vertex keeps the height of the plane it came from.
                foreach (var pt in snapped[i].PointList.Select(p => p / 1000.0))
                {
                    // The rebuilt platform is stored in model units.
                    pts.Add(new Point3D(pt, origPlt.GetZ(pt)));
                }

                // The slope properties reset to None; only the listed properties carry over.
                all[i] = new Platform(new Polygon3D(pts), SlopeProperties.None)
                {
                    Mark = all[i].Mark,
                    PavementThickness = all[i].PavementThickness,
                    Type = all[i].Type,
                    GenerateExtras = all[i].GenerateExtras,
                    XProperties = all[i].XProperties,
                };
            }
            
            int pltId = 0;
            foreach (var kvp in allPlatforms.Data.ToList())
            {
                var list = new List<Platform>();
                for (var i = 0; i < kvp.Value.Count; i++)
                {
                    var plt = all[pltId];
                    // A platform that fails IsAValidPlane is dropped from its group, but pltId
                    // still advances so it stays aligned with the flattened list.
                    if (!new Polygon3D(plt.Points.ToList()).IsAValidPlane(toleranceForInvalidPlane))
                    {
                        pltId++;
                        continue;
                    }
                    var plane = plt;
                    var shapes = PolygonSanitizer.Sanitize(new PolygonD(plt.Points.Select(p => (PointD)p).ToList()));

                    // Sanitizing can yield several shapes. Any shape with fewer than three points
                    // is discarded, and each kept shape becomes its own platform with heights from
                    // the source plane.
                    foreach (var shape in shapes.Where(p => p.PointList.Count > 2))
                    {
                        Polygon3D polygon3D =
                            new Polygon3D(shape.PointList.Select(p => new Point3D(p, plane.GetZ(p))).ToList());
                        Platform p1 = new Platform(polygon3D, SlopeProperties.None)
                        {
                            Mark = plt.Mark
                        };
                        p1.CopyAuxiliaryProperties(plt);
                        p1.DisplayProperties.ShowHeight = false;
                        p1.DisplayProperties.ShowMark = false;
                        list.Add(p1);
                    }

                    pltId++;
                }

                allPlatforms.Replace(kvp.Key, list);
            }
            
            return snapResult.SnappedBoundaries ?? _boundaries.Select(b => b.Shape).ToList();
        }
    }
}
