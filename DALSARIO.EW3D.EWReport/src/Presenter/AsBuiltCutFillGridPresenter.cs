/*
 * Builds the cut/fill grid for an as-built result from the height difference between a base
 * surface and a comparison surface. The shared base class drives generation and drawing. This
 * class supplies a generator, created once in the constructor from the two surfaces, and the
 * generation options. The grid is clipped to regions that come either from the outlines of one
 * as-built result's polyhedrons or from the polygon keys of a region-to-result map, depending on
 * which public constructor was used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    /// <summary>
    ///     竣工图方格线
    /// </summary>
    public class AsBuiltCutFillGridPresenter : CutFillGridPresenter
    {
        /// <summary>
        /// Set only by the single-result constructor; when it is null, GetGenerationOption takes
        /// its regions from boundedArea instead.
        /// </summary>
        private readonly AsBuiltResultNative area;
        /// <summary>
        /// Set only by the map constructor; only its keys, the bounding polygons, are read.
        /// </summary>
        private readonly Dictionary<PolygonD, AsBuiltResultNative> boundedArea;
        private readonly GridGenerator   gridGenerator;
        private readonly ElementCoordinate3D baseSurface;
        private readonly ElementCoordinate3D comparisonSurface;

        /// <summary>
        /// 构造竣工图方格线
        /// </summary>
        /// <param name="gridSystem"></param>
        /// <param name="area">竣工图结果</param>
        /// <param name="baseSurface"></param>
        /// <param name="comparisonSurface"></param>
        /// <param name="parameter"></param>
        public AsBuiltCutFillGridPresenter(CutFillGridSystem gridSystem,
                                           AsBuiltResultNative area,
                                           ElementCoordinate3D baseSurface,
                                           ElementCoordinate3D comparisonSurface,
                                           Dictionary<CutFillContourLayers, DetailCutFillContour> parameter):this(gridSystem,baseSurface,comparisonSurface,parameter)
        {
            this.area = area;
        }

        /// <summary>
        /// 构造竣工图方格线
        /// </summary>
        /// <param name="gridSystem"></param>
        /// <param name="boundedArea"></param>
        /// <param name="baseSurface"></param>
        /// <param name="comparisonSurface"></param>
        /// <param name="parameter"></param>
        public AsBuiltCutFillGridPresenter(CutFillGridSystem gridSystem,Dictionary<PolygonD, AsBuiltResultNative> boundedArea, ElementCoordinate3D baseSurface,  ElementCoordinate3D comparisonSurface, Dictionary<CutFillContourLayers, DetailCutFillContour> parameter) : this(gridSystem, baseSurface, comparisonSurface, parameter)
        {
            this.boundedArea = boundedArea;
        }

        /// <summary>
        /// Common setup for both public constructors, each of which then assigns exactly one of
        /// area or boundedArea.
        /// </summary>
        private  AsBuiltCutFillGridPresenter(CutFillGridSystem gridSystem, ElementCoordinate3D baseSurface, ElementCoordinate3D comparisonSurface, Dictionary<CutFillContourLayers, DetailCutFillContour> parameter) :
                base(gridSystem, parameter)
        {
            this.comparisonSurface = comparisonSurface;
            this.baseSurface = baseSurface;
            // The generator and its data provider are created once here, so every later Generate
            // call compares the same two surfaces.
            this.gridGenerator = new GridGenerator(new CutFillDifferenceGridDataProvider(baseSurface,comparisonSurface));
        }

        protected override GridGenerator GetGridGenerator()
        {
            return this.gridGenerator;
        }

        protected override GridOption GetGenerationOption(int interval, double angle, PointD offset, CancellationToken token = default)
        {
            // Cancellation is checked once, before any region is built.
            token.ThrowIfCancellationRequested();
            List<PolygonD> region = new List<PolygonD>();
            if (this.area != null)
            {
                this.area.PolyHedrons.ForEach(p =>
                                              {
                                                  // Each polyhedron's outline is its first N points,
                                                  // where N is the node count of its first face. For
                                                  // example, a first face with 4 node indices yields a
                                                  // polygon from PtList[0] to PtList[3], which relies
                                                  // on that face's vertices leading PtList.
                                                  FaceIndex faceIndex = p.FaceList[0];
                                                  IEnumerable<PointD> bound = p.PtList.Take(faceIndex.NodeIndex.Count).Select(pt => (PointD) pt);
                                                  region.Add(new PolygonD(bound.ToList()));
                                              });
            }
            else
            {
                region.AddRange(boundedArea.Keys);
            }


            // Survey points are the base surface's coordinates converted to 2D; angle, interval
            // and offset are passed through unchanged.
            return new GridOption
                   {
                           Angle = angle,
                           Size = interval,
                           Region = region,
                           Offset = offset,
                           SurveyPoints = baseSurface.Coordinates.ConvertTo2D()
                   };
        }
    }
}
