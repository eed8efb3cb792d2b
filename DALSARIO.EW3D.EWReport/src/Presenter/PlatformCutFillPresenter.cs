/*
 * Renders the cut and fill result of platforms and their sub-platforms on a VectorDraw view and
 * reports their cut and fill areas. Platform and sub-platform results are merged into one
 * dictionary at construction. TopoRender turns mesh differences into triangles, splits them into
 * contour polygons at level 0, sums polygon areas as cut or fill through GetCutFillArea, and draws
 * contours, terrain mesh, boundaries, platform marks and area legends. The monochrome-only option
 * takes a separate path that renders platforms and slopes in two passes. Drawing, showing and
 * generating also forward to an optional retaining-structures presenter.
 */
using System;
using DALSARIO.EW3D.EWData;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.WinForm;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    using CutSection = DALSARIO.EW3D.Data.CutSection;
    using Parameter = DALSARIO.Parameters.Parameter;
    public static class VDrawPresenterUtil
    {
        /// <summary>
        /// Scales by 1e-6; for example, 2,500,000 becomes 2.5.
        /// </summary>
        public static double MM2toM2(this double value)
        {
            return value*1e-6;
        }

        /// <summary>
        /// Maps the control's pixel corners to world coordinates by passing each one through the
        /// pixel-to-view matrix and then the view-to-world matrix, and returns the bottom-left,
        /// top-right and bottom-right corners.
        /// </summary>
        public static void GetWorldBoLeftpt(VDraw vDraw, out VectorDraw.Geometry.gPoint worldBoLeftpt,
            out VectorDraw.Geometry.gPoint worldTopRightpt, out VectorDraw.Geometry.gPoint worldBoRightpt)
        {
            var pLB = new VectorDraw.Geometry.gPoint(vDraw.Left, vDraw.Bottom);
            worldBoLeftpt = new VectorDraw.Geometry.gPoint(0, 0);
            var pLT = new VectorDraw.Geometry.gPoint(0, 0);
            worldTopRightpt = new VectorDraw.Geometry.gPoint(0, 0);
            worldBoRightpt = new VectorDraw.Geometry.gPoint(0, 0);
            vDraw.Doc.View2WorldMatrix.TransformPt(vDraw.Doc.Pixel2ViewMatrix.Transform(pLB), worldBoLeftpt);
            // pLB is moved one coordinate at a time, so the order matters: bottom-left, top-left,
            // top-right, then bottom-right.
            pLB.y = vDraw.Top;
            vDraw.Doc.View2WorldMatrix.TransformPt(vDraw.Doc.Pixel2ViewMatrix.Transform(pLB), pLT);
            pLB.x = vDraw.Right;
            vDraw.Doc.View2WorldMatrix.TransformPt(vDraw.Doc.Pixel2ViewMatrix.Transform(pLB), worldTopRightpt);
            pLB.y = vDraw.Bottom;
            vDraw.Doc.View2WorldMatrix.TransformPt(vDraw.Doc.Pixel2ViewMatrix.Transform(pLB), worldBoRightpt);
        }

        public static KeyValuePair<double, double> GetCutFillArea(
            IEnumerable<Tuple<PolyHoles, bool>> poly)
        {
            // KeyValuePair<cut, fill>
            double platformAreaFill = 0;
            double platformAreaCut = 0;

            // Each polygon's area goes to cut when its flag is true and to fill otherwise; an
            // empty sequence returns zero for both.
            foreach (var tuple in poly)
            {
                if (tuple.Item2)
                {
                    platformAreaCut += tuple.Item1.Area;
                }
                else
                {
                    platformAreaFill += tuple.Item1.Area;
                }
            }

            return new KeyValuePair<double, double>(platformAreaCut, platformAreaFill);
        }
    }

    public class PlatformCutFillPresenter : CutFillPresenter,IDisposable
    {
        #region props
        private readonly Parameter parameter;
        public RetainingStructuresPresenter RetainingStructuresPresenter { get; set; }
        private readonly Dictionary<CutFillContourLayers, DetailCutFillContour> cutFillLayerSettings;
        public Dictionary<Platform, CondensedMeshWithPlatForm> PlatformResult { get; }

        public Dictionary<ISubPlatform, CondensedMeshWithPlatForm> SubPlatformResult { get; private set; }

        /// <summary>
        /// Union of both result dictionaries, used by the multi-chrome path and for the terrain
        /// mesh drawn in every mode.
        /// </summary>
        Dictionary<IPlatform, CondensedMeshWithPlatForm> AllPlatformResult { get; }
        #endregion
        public override void Remove()
        {
           
        }
        #region constructor

        public PlatformCutFillPresenter(VDraw vDraw, Dictionary<Platform, CondensedMeshWithPlatForm> platformResult,
            Dictionary<ISubPlatform, CondensedMeshWithPlatForm> subPlatformResult, List<PolygonD> boundaries,
            List<CutSection> cutLines, Parameter para) : base(vDraw, boundaries, para)
        {
            CutLines = cutLines;
            // ContourLevel is set to a fixed 10 rather than taken from para.
            ContourLevel = 10;
            parameter = para;
            PlatformResult = platformResult;
            SubPlatformResult = subPlatformResult;
            // The merge happens once here, so keys added to either source dictionary later do not
            // appear in AllPlatformResult.
            AllPlatformResult = ConstructAllInOneResult(PlatformResult, SubPlatformResult);
            cutFillLayerSettings = para.EW3DDetail.DetailCutFillContourLayers;
        }

        public TracingInfo TracingInfo { get; set; }

        #endregion

        #region static factories means

        private static Dictionary<IPlatform, CondensedMeshWithPlatForm> ConstructAllInOneResult(
            Dictionary<Platform, CondensedMeshWithPlatForm> platformRes,
            Dictionary<ISubPlatform, CondensedMeshWithPlatForm> subPlatRes)
        {
            // Dictionary.Add throws ArgumentException if the same key object appears in both
            // inputs.
            var allPlatformResult = new Dictionary<IPlatform, CondensedMeshWithPlatForm>();
            foreach (var kp in platformRes)
            {
                allPlatformResult.Add(kp.Key, kp.Value);
            }

            foreach (var kp in subPlatRes)
            {
                allPlatformResult.Add(kp.Key, kp.Value);
            }

            return allPlatformResult;
        }

        #endregion

        private static IEnumerable<Tuple<PolyHoles, bool>> GenContour(ElementCoordinate3D result)
        {
            var allCoor = result.Coordinates;
            var allElem = result.Elements;
            // The triangle mesh is contoured on its Z values and split at level 0; each resulting
            // polygon is flagged true when its second item is positive, which GetCutFillArea
            // counts as cut.
            return new Contour(allCoor, allElem,
                allCoor.Select(pt => pt.Z).ToList(),
                false).GetContourSplitLevel(0).Select(singleRes => new Tuple<PolyHoles, bool>(singleRes.Item1, singleRes.Item2 > 0)).ToList();
        }
       
        #region methods

        /// <summary>
        ///     Create Triangle list to RenderContour for platforms
        /// </summary>
        private PointD RenderPlatforms2<T>(Dictionary<T, CondensedMeshWithPlatForm> platformResult) where T : IPlatform
        {
           
            // Flattens the cut/fill difference triangles of all given platforms, drops degenerate
            // ones, and renders them both as coloured triangles and as monochrome contours; the
            // returned point carries cut area in X and fill area in Y.
            var triangles = ElementCoordinate3D.ConvertToElemCoord2(CutFillDataTransform
                                .GenCutFillDifference(platformResult).Values.SelectMany(row => row)
                                .Where(row => !row.IsDegenerate()).ToList());

            var monoChorme = GenContour(triangles);
            var kp = VDrawPresenterUtil.GetCutFillArea(monoChorme);
            View.RenderContourMultiChrome(triangles);
            this.View.RenderContourMonoChrome(monoChorme);
            return new PointD(kp.Key, kp.Value);
        }
        /// <summary>
        /// Same as RenderPlatforms2 without the multi-chrome triangle layer; TopoRender uses it
        /// only in monochrome-only mode, and only for platforms, not sub-platforms.
        /// </summary>
        [Obsolete("try not to use this-- only for mits 1 and backup")]
        private PointD RenderPlatforms<T>(Dictionary<T, CondensedMeshWithPlatForm> platformResult) where T : IPlatform
        {
            var polyList = ElementCoordinate3D.ConvertToElemCoord2(CutFillDataTransform
                                .GenCutFillDifference(platformResult).Values.SelectMany(row => row)
                                .Where(row => !row.IsDegenerate()).ToList());
            IEnumerable<Tuple<PolyHoles, bool>> contours = GenContour(polyList);
             var kp = VDrawPresenterUtil.GetCutFillArea(contours);
             View.RenderContourMonoChrome(contours);
            return new PointD(kp.Key, kp.Value);
        }

        /// <summary>
        ///     Create Triangle list to RenderContour for slopes
        /// </summary>
        [Obsolete("Try not to use this-- only for mits 1 and backup")]
        private PointD RenderSlopes(IEnumerable<ISubPlatform> slopes)
        {
            // Cut-type slopes form one mesh, and fill-type slopes with Z negated form the other;
            // slopes of any other condition are left out. Both meshes go through the level-0 split
            // generator and are summed as cut or fill, the same way as the platforms.
            var platformMesh = slopes.Where(s => s.PlatformCondition == PlatFormCondition.CutType)
                .Select(s => new Polygon3D(s.PtList));
            var terrainMesh = slopes.Where(s => s.PlatformCondition == PlatFormCondition.FillType)
                .Select(s => new Polygon3D(s.PtList.Select(p => new Point3D(p.X, p.Y, -1 * p.Z)).ToList()));
            var con = new ContourSplitLevelGenerator().GetSplitLevelPolygons(0d, platformMesh, terrainMesh)
                .Select(res => new Tuple<PolyHoles, bool>(res.Item1, res.Item2 > 0)).ToList();

            var kg = VDrawPresenterUtil.GetCutFillArea(con);
            this.View.RenderContourMonoChrome(con);
            return new PointD(kg.Key, kg.Value);
        }

        public void TopoRender(bool clear)
        {
            if (clear)
            {
                View.VDraw.ClearAll(false);
            }

            View.Configure(cutFillLayerSettings);
            PointD renderArea = PointD.Empty;
            // Monochrome-only renders platforms and slopes in two passes and adds their areas; any
            // other option renders every platform and sub-platform in one multi-chrome pass.
            if (CutFillChromeOption == CutFillColorEnum.MonoChromeOnly)
            {
                renderArea += this.RenderPlatforms(PlatformResult);
                renderArea += this.RenderSlopes(SubPlatformResult.Keys);
            }
            else
            {
                renderArea += RenderPlatforms2(AllPlatformResult);
            }

            // The terrain mesh of every platform and sub-platform is drawn in both modes.
            View.RenderMesh(
                AllPlatformResult.SelectMany(p => p.Value.TerrainMesh.SurfaceList()).ToList());

            // Areas are divided by 1e6 and rounded to two places; for example, X = 12,345,678
            // gives "cut area = 12.35m2".
            View.CutLegendText = "cut area = " + Math.Round(renderArea.X / 1000000, 2) + "m2";
            View.FillLegendText = "fill area = " + Math.Round(renderArea.Y / 1000000, 2) + "m2";
            View.DrawPolygon(this.Boundaries, CutFillContourLayers.Area);
            // Platforms, not sub-platforms, with at least one point get a mark.
            View.DrawPlatformMark(
                PlatformResult.Keys.Where(p => p.PtList.Any()).ToList());
            // Zooming and refreshing come last so the extents include every layer drawn above.
            View.VDraw.ZoomExtent();
            View.VDraw.Refresh();
        }

        public override void TopoRender() {
            // The parameterless override always clears the drawing first.
            TopoRender(true);
        }
        #endregion
        public void Dispose()
        {
         
        }
        #region overrided method
        protected override void OnShow(IEnumerable<string> items)
        {        
            // The null-conditional calls make showing, generating and retaining-structure drawing
            // do nothing when RetainingStructuresPresenter is unset.
            RetainingStructuresPresenter?.Show(items);
        }

        protected override void OnGenerate(CancellationToken token)
        {            
            RetainingStructuresPresenter?.Generate(token);
        }

        protected override void OnDraw()
        {
            TopoRender();
            // Retaining structures are drawn after the topography with a default token, which can
            // never be cancelled.
            RetainingStructuresPresenter?.Draw(parameter.EW3DRetainingStructures, new CancellationToken());
        }
        #endregion
    }
}
