/*
 * Interpolates heights at XY query points from a set of 3D sample points and builds 3D surface
 * meshes from them, with the numeric work done by CGAPIInteropWrapper. The concrete engines differ
 * only in how they fill PtList: from a supplied list, or by parsing a delimited file. Query points
 * are shifted by the samples' mean X and Y, so samples and queries reach the interop in the same
 * centred frame. The surface builders pass the samples unshifted. The technique name is mapped to
 * the interop enum on each call, so InterpolateTech can change between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Geometry.Parser;
using DALSARIO.Parameters;
using CGAPIInterpolationTechnique = DALSARIO.CGAPINet.InterpolationTechnique;

namespace DALSARIO.EW3D.EWEngine.Interpolation
{
    /// <summary>
    /// Pairs an engine kind with a technique name. Two values are equal only when both parts match,
    /// and the hash XORs both parts so it agrees with that equality.
    /// </summary>
    public struct InterpolationParams
    {
        #region Properties

        public string Technique { get; }

        public EngineEnum Engine { get; }
        #endregion

        #region Constructor

        public InterpolationParams(EngineEnum engine, string tech)
        {
            Engine = engine;
            Technique = tech;
        }
        #endregion Constructor

        #region Public Method

        public override bool Equals(object obj)
        {
            if (!(obj is InterpolationParams o))
                return false;
            return o.Technique == Technique && o.Engine == Engine;
        }

        public override int GetHashCode()
        {
            return Technique.GetHashCode() ^ Engine.GetHashCode();
        }
        #endregion Public Method
    }

    public class InterpolateEngineRun : InterpolationEngine
    {
        public InterpolateEngineRun(List<Point3D> ptList)
        {
            PtList = ptList;
        }
    }
    public abstract class InterpolationEngine
    {
        /// <summary>
        /// Defaults to the nearest technique and a grid step of 50. Subclasses must still set
        /// PtList before any query, because the offsets average it and LINQ's Average throws on an
        /// empty sequence.
        /// </summary>
        public InterpolationEngine()
        {
            InterpolateTech = new InterpolationParams(EngineEnum.Native,InterpolationTechnique.Nearest);
            GridStep = 50;
        }
        public InterpolationParams InterpolateTech { get; set; }
        public double GridStep { get; set; }
        public List<Point3D> PtList { get; protected set; }
        /// <summary>
        /// Mean X of the samples, recomputed from PtList on every access.
        /// </summary>
        private double XOffset => PtList.Average(pt => pt.X);
        private double YOffset => PtList.Average(pt => pt.Y);

        /// <summary>
        /// Samples translated so their mean X and Y become zero, with Z kept. For example, samples
        /// at X 10 and 30 become -10 and 10.
        /// </summary>
        private List<Point3D> AdjustedPoints
        {
            get
            {
                var offset = new Point3D(XOffset, YOffset, 0);
                return PtList.Select(p => p - offset).ToList();
            }
        }

        public virtual List<double> Interpolate3DPoint(List<PointD> pt)
        {
            // The offsets are read once, so the averages are not recomputed for each query point.
            // Queries get the same shift as AdjustedPoints, so both sides share one frame.
            var offsetX = XOffset;
            var offsetY = YOffset;
            return InterpolateCGAPI(pt.Select(p => new PointD(p.X - offsetX, p.Y - offsetY)).ToList());
        }
        /// <summary>
        /// Zip pairs the lists by position and stops at the shorter one, so extra coordinates in
        /// the longer list are dropped.
        /// </summary>
        public virtual List<double> Interpolate3DPoint(List<double> x, List<double> y)
        {
            return Interpolate3DPoint(x.Zip(y, (xx, yy) => new PointD(xx, yy)).ToList());
        }
        public virtual double Interpolate3DPoint(double x, double y)
        {
            // Single throws unless exactly one value comes back.
            return Interpolate3DPoint(new List<PointD> {new PointD(x, y)}).Single();
        }

        private CGAPIInterpolationTechnique GetCGAPIInterpolationTechnique()
        {
            CGAPIInterpolationTechnique cgApiTech;
            // Matching is case-insensitive. Only nearest, linear and quadratic are accepted; any
            // other name throws ArgumentException.
            switch (InterpolateTech.Technique.ToLower())
            {
                case "nearest":
                    cgApiTech = CGAPIInterpolationTechnique.NEAREST;
                    break;
                case "linear":
                    cgApiTech = CGAPIInterpolationTechnique.LINEAR;
                    break;
                // The name quadratic selects the interop's CUBIC technique.
                case "quadratic":
                    cgApiTech = CGAPIInterpolationTechnique.CUBIC;
                    break;
                default:
                    throw new ArgumentException("Unknown interpolation technique");
            }

            return cgApiTech;
        }

        private List<double> InterpolateCGAPI(List<PointD> pts)
        {
            return CGAPIInteropWrapper.Interpolate(AdjustedPoints, pts, GetCGAPIInterpolationTechnique());
        }

        public virtual double Interpolate3DPoint(PointD pt)
        {
            return Interpolate3DPoint(pt.X, pt.Y);
        }
        /// <summary>
        /// Unlike the query path, surfaces are built from PtList without the centring shift, and
        /// GridStep is passed straight through.
        /// </summary>
        public virtual ElementCoordinate3D GenSurface(PolygonD boundaryToMesh, List<PolygonD> holes)
        {
            return CGAPIInteropWrapper.Gen3DSurfaceWithOpening(GridStep, PtList, GetCGAPIInterpolationTechnique(),
                new PolyHoles(boundaryToMesh, holes));
        }
        public virtual ElementCoordinate3D GenSurface()
        {
            return CGAPIInteropWrapper.Gen3DSurface(GridStep, PtList, GetCGAPIInterpolationTechnique());
        }
        

    }

    public class InterpolateEngineFile : InterpolationEngine
    {
        public InterpolateEngineFile(string filePath, char delimiter)
        {
            var parser = new Point3DListParse(delimiter);
            PtList = parser.Parse(filePath);
        }

    }

    public static class InterpolationTechnique
    {
        public static string Linear = "linear";
        public static string Cubic = "cubic";
        public static string Nearest = "nearest";
        public static string V4 = "v4";
    }
}
