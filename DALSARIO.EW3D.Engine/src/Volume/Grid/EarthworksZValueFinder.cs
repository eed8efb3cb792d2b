/*
 * Answers every height query from the original-ground finder. It also reports soil details at a
 * point: the ground level after topsoil stripping, the topsoil depth taken from the first boundary
 * that contains the point, and the soil profile depths. The platform finder is used only to decide
 * whether topsoil counts at that point.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Engine.Inquiry;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Engine.Volume.Grid
{
    public readonly struct SoilInformationResult
    {
        public double StrippedGL { get; }
        public double TopSoil { get; }
        /// <summary>
        /// Adds the stripped topsoil back. For example, a ground of 12.5 with topsoil 0.3 is stored
        /// as StrippedGL 12.2, and OGL returns 12.5.
        /// </summary>
        public double OGL => StrippedGL + TopSoil;
        public List<(string, double)> Depths { get; }

        public SoilInformationResult(double strippedGL, double topSoil, List<(string, double)> depths)
        {
            StrippedGL = strippedGL;
            TopSoil = topSoil;
            Depths = depths;
        }
    }

    public class EarthworksZValueFinder : IZValueFinder
    {
        private readonly IEnumerable<Boundary> _boundaries;
        private readonly IZValueFinder _oglFinder;
        private readonly SoilProfileGenerator _soilProfileGenerator;
        private readonly IZValueFinder _platformFinder;
        private readonly TopSoilRemovalArea _topSoilRemoval;

        public EarthworksZValueFinder(IZValueFinder ogl, IZValueFinder platformFinder,
            TopSoilRemovalArea topSoilRemoval,
            IEnumerable<Boundary> boundaries,
            SoilProfileGenerator soilProfileGenerator)
        {
            _oglFinder = ogl;
            _platformFinder = platformFinder;
            _soilProfileGenerator = soilProfileGenerator;
            _boundaries = boundaries;
            _topSoilRemoval = topSoilRemoval;
        }
        /// <summary>
        /// Returns 0 outside every boundary. It also returns 0 when removal is not boundary-wide
        /// and a PlatformSlopeZValueFinder gives NaN at the point. In every other case it returns
        /// the boundary's depth.
        /// </summary>
        double EffectiveTopSoil(PointD pt, Boundary boundary)
        {
            if (boundary == null) { return 0; }
            if (_topSoilRemoval == TopSoilRemovalArea.Boundary) { return boundary.TopSoilDepth; }
            if (!(_platformFinder is PlatformSlopeZValueFinder platformSlopeZ)) { return boundary.TopSoilDepth; }
            if (double.IsNaN(platformSlopeZ.FindZ(pt))) { return 0; }
            return boundary.TopSoilDepth;
        }
        public SoilInformationResult FindSoilInformation(PointD pt)
        {
            var ogl = _oglFinder.FindZ(pt);
            // When boundaries overlap, the first one in sequence order wins. If none holds the
            // point within 0.01, boundary is null.
            var boundary = _boundaries.FirstOrDefault(b => b.Shape.Contains(pt, 0.01));
            var topSoil = EffectiveTopSoil(pt, boundary);
            var depth = _soilProfileGenerator.FindSoilInformation(pt);
            return new SoilInformationResult(ogl - topSoil, topSoil, depth);
        }

        /// <summary>
        /// These overloads return the unstripped original ground, not the platform surface.
        /// </summary>
        public List<double> FindZ(params PointD[] pointDs) => _oglFinder.FindZ(pointDs);

        public List<double> FindZ(List<PointD> pointList) => _oglFinder.FindZ(pointList);

        public double FindZ(PointD pt, out int triangleIndex) => _oglFinder.FindZ(pt, out triangleIndex);

        public double FindZ(PointD pt) => _oglFinder.FindZ(pt);
    }
}
