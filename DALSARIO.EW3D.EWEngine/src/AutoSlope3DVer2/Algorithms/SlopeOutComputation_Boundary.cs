/*
 * Default SlopeOutConfig implementation. It builds a cut/fill composite plane generator wired to
 * the collision domain, and a triangle collision domain that starts without planes. Its nested
 * PlatformZValuesFinder supplies z values along a platform edge, either from the stored end
 * heights or from the platform's retaining-wall settings.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry;
using DigitalRune.Geometry.Shapes;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using DALSARIO.GraphAlgorithm;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    partial class SlopeOutComputation: ISlopeComputation
    {
        /// <summary>
        /// ProcessConcaveConstraints returns an empty list, and GetPlatformLineMap returns its
        /// input unchanged.
        /// </summary>
        public class NewConfig: SlopeOutConfig
        {
            

            /// <summary>
            /// Holds one outer edge, its owning platform and the z pair at the edge's start and
            /// end; t is the parameter along the edge.
            /// </summary>
            internal class PlatformZValuesFinder: ILineZValueProvider
            {
                private readonly LineD _edgeLine;
                public Platform Platform { get; }
                public KeyValuePair<double, double> Val { get; }

                public PlatformZValuesFinder(Platform platform, LineD edgeLine, KeyValuePair<double, double> value)
                {
                    Platform = platform;
                    _edgeLine = edgeLine;
                    Val = value;
                }

                /// <summary>
                /// Looks up this edge's wall setting, rebuilding the platform's wall-height
                /// dictionary on every call. UseNeigbor returns the platform surface z at the
                /// point, UseRelativeHeight adds the relative offset at t to it, and any other
                /// setting uses the absolute height at t.
                /// </summary>
                public double GetZRetainingWall(double t)
                {
                    var wallHeight = DALSARIO.EW3D.EWData.PlatformHelper.WallHeightDict(Platform.PolyBound(), Platform.WallHeight)[_edgeLine];
                    if (wallHeight.SlopeStartHeight == SlopeStartHeightConfig.UseNeigbor)
                    {
                        return Platform.GetZ(_edgeLine.Interpolate(t));
                    }
                    else if (wallHeight.SlopeStartHeight == SlopeStartHeightConfig.UseRelativeHeight)
                    {
                        return Platform.GetZ(_edgeLine.Interpolate(t)) + wallHeight.RelativeHeight.ZLevel(t);

                    }
                    else
                    {
                        return wallHeight.AbsoluteHeight.ZLevel(t);
                    }
                }

                /// <summary>
                /// Derives the value from the stored start and end z pair alone, without consulting
                /// the platform.
                /// </summary>
                public double GetZ(double t)
                {
                    return Utils.GetEdgeZValue(Val, t);
                }
            }

            /// <summary>
            /// Retypes the end-z finders as ILineZValueProvider and wraps each mapped line as a
            /// ConnectedLine. The range calculator needs the domain to implement
            /// IReflectionPointProvider and reads the first terrain finder, so terrainZValueFinder
            /// must not be empty, or First throws.
            /// </summary>
            public ICompositePlaneGenerator CreatePlaneGenerator(
                Dictionary<LineD, AutoSlopeLimitingInfo> slopeDesignProvider, 
                Dictionary<LineD, IZValueFinder> terrainZValueFinder,
                Dictionary<LineD, NewConfig.PlatformZValuesFinder> lineWithZValues, 
                Dictionary<LineD, CutFillRatio> lineCutFillDictionary, 
                Dictionary<PointD, List<LineD>> pointLineMap,
                BiDictionary<int, LineD> lineIndexReference,
                Direction direction,
                ICollisionDomain collisionDomain)
            {
                var zValuesIntervalFinder = lineWithZValues.ToDictionary(d => d.Key, d => (ILineZValueProvider)d.Value);
                var pointLineMap2 =
                    pointLineMap.ToDictionary(kv => kv.Key, kv => kv.Value.Select(l => new ConnectedLine(l)).ToList());
                
                var compPlaneGenerator =  new CutFillCompositePlaneGenerator(
                    slopeDesignProvider, 
                    terrainZValueFinder, 
                    zValuesIntervalFinder, 
                    lineCutFillDictionary, 
                    pointLineMap2, 
                    lineIndexReference,
                    direction,
                    new CutFillRangeCalculator((IReflectionPointProvider)collisionDomain, terrainZValueFinder.First().Value));
                return compPlaneGenerator;
            }

            /// <summary>
            /// The domain starts with an empty plane list; GenerateSubPlatform assigns the planes
            /// later.
            /// </summary>
            public ICollisionDomain CreateCollisionDomain(IEnumerable<IGeometricObject> constraints, bool shouldOffset)
            {
                return new TriangleCollisionDomain(constraints, new List<CompositePlane>(), shouldOffset);
            }

            public List<GeometricObjectWithIndex> ProcessConcaveConstraints(List<GeometricObjectWithIndex> concaveConstraints)
            {
                return new List<GeometricObjectWithIndex>();
            }

            public Dictionary<PointD, List<LineD>> GetPlatformLineMap(Dictionary<PointD, List<LineD>> dictionary)
            {
                return dictionary;
            }
        }
    }
}
