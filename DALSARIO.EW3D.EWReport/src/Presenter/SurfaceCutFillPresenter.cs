/*
 * Renders cut and fill regions between two surfaces from as-built polyhedra and reports their plan
 * areas in the view legend. Each polyhedron's first face supplies a plan polygon. The sign of its
 * volume marks cut (negative) or fill, and near-zero volumes are skipped. GetRenderAndArea picks
 * Render2 when the option is MonoChromeOnly and the older per-face Render otherwise. Either path
 * takes a single unbounded result or a dictionary of per-boundary results. Generate and Show add
 * nothing here, so Draw, through OnDraw, does all the work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.EW3D.EWReport.Interface;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.WinForm;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public class SurfaceCutFillPresenter : CutFillPresenter
    {
        private readonly Dictionary<CutFillContourLayers, DetailCutFillContour> cutFillLayerSettings;
        /// <summary>
        /// Exactly one of these two volume fields is set, depending on the public constructor used.
        /// GetRenderAndArea prefers the unbounded one whenever it is non-null.
        /// </summary>
        private readonly Dictionary<PolygonD, AsBuiltResultNative> boundedVolumes;
        private readonly AsBuiltResultNative unboundedVolumes;

        public SurfaceCutFillPresenter(VDraw vdraw, List<Data.CutSection> cutLines, List<PolygonD> boundaries, AsBuiltResultNative volumes, Parameter parameter) 
            : this(vdraw, cutLines, boundaries, parameter)
        {
            this.unboundedVolumes = volumes;
        }

        public SurfaceCutFillPresenter(VDraw vDraw, List<Data.CutSection> cutLines, List<PolygonD> boundaries, Dictionary<PolygonD, AsBuiltResultNative> volumes, Parameter parameter) 
            : this(vDraw, cutLines, boundaries, parameter)
        {
            this.boundedVolumes = volumes;
        }

        /// <summary>
        /// Shared constructor: stores the cut lines for the base class's cut-line drawing and keeps
        /// the contour layer settings used to configure the view before each render.
        /// </summary>
        private SurfaceCutFillPresenter(VDraw vDraw, List<Data.CutSection> cutLines, List<PolygonD> boundaries, Parameter parameter) 
            : base(vDraw, boundaries, parameter)
        {
            this.CutLines = cutLines;
            this.cutFillLayerSettings = parameter.EW3DDetail.DetailCutFillContourLayers;
        }

        public void Render()
        {
            var area = GetRenderAndArea();
            // Areas are divided by 1,000,000 and rounded to two places. Example: a cut area of
            // 2,345,678 gives "cut area = 2.35m2".
            this.View.CutLegendText = "cut area = " + (Math.Round(area.Item1 / (1000 * 1000), 2)) + "m2";
            this.View.FillLegendText = "fill area = " + (Math.Round(area.Item2 / (1000 * 1000), 2)) + "m2";
            // Boundaries are drawn on the cut, fill and boundary layers together. For the as-built
            // factory path the list is empty.
            this.View.DrawPolygon(this.Boundaries, CutFillContourLayers.Cut | CutFillContourLayers.Fill | CutFillContourLayers.Boundary);
            this.View.VDraw.ZoomExtent();
            this.View.VDraw.Refresh();
        }

        public override void Remove()
        {
        }

        private Tuple<double, double> GetRenderAndArea()
        {
            if (CutFillChromeOption == CutFillColorEnum.MonoChromeOnly)
            {
                if (this.unboundedVolumes == null)
                {
                    return this.Render2(this.boundedVolumes);
                }
                return this.Render2(this.unboundedVolumes);
            }
            if (this.unboundedVolumes == null)
            {
                return this.Render(this.boundedVolumes);
            }
            return this.Render(this.unboundedVolumes);
        }

        [System.Obsolete("Use equivalent Render2")]
        private Tuple<double, double> Render(Dictionary<PolygonD, AsBuiltResultNative> boundedVolume)
        {
            double cutArea = 0;
            double fillArea = 0;
            foreach (var kv in boundedVolume)
            {
                var area = Render(kv.Value);
                cutArea += area.Item1;
                fillArea += area.Item2;
            }
            return new Tuple<double, double>(cutArea, fillArea);
        }

        private Tuple<double, double> Render2(Dictionary<PolygonD, AsBuiltResultNative> boundedVolume)
        {
            // Polyhedra from every boundary are flattened into one list, so the later polygon
            // union merges cut or fill regions across boundaries.
            var polyHedrons = boundedVolume.SelectMany(kv => kv.Value.PolyHedrons).ToList();

            var area = Render2(polyHedrons);
            return new Tuple<double, double>(area.Item1, area.Item2);
        }

        private Tuple<double, double> Render2(AsBuiltResultNative asBuiltResultNative)
        {
            return Render2(asBuiltResultNative.PolyHedrons);
        }

        private Tuple<double, double> Render2(List<PolyHedron> surfaceVolume)
        {
            this.View.Configure(this.cutFillLayerSettings);
            double cutArea = 0;
            double fillArea = 0;
            var cutPolygons = new List<Polygon3D>();
            var fillPolygons = new List<Polygon3D>();
            var surfaceVolumes = new List<Polygon3D>();
            for (int i = 0; i < surfaceVolume.Count; i++)
            {
                var polyHedron = surfaceVolume[i];
                var volume = polyHedron.Volume();
                // The code treats the first N points of PtList as the first face, where N is the
                // first face's node count, and the next N points as the matching vertices of the
                // second surface in the same order.
                var faceIndex = polyHedron.FaceList[0];
                var fsPtList = polyHedron.PtList.Take(faceIndex.NodeIndex.Count).ToList();
                var ssPtList = polyHedron.PtList.Skip(faceIndex.NodeIndex.Count).Take(faceIndex.NodeIndex.Count).ToList();
                // Near-zero volumes are dropped before any area or polygon is recorded, so flat
                // cells count as neither cut nor fill.
                if (Epsilon.IsValueZero(volume))
                {
                    continue;
                }
                var polygon = new Polygon3D(fsPtList);
                var isCut = volume < 0;
                var area = polygon.Area();
                if (isCut)
                {
                    cutArea += area;
                    cutPolygons.Add(polygon);
                }
                else
                {
                    fillArea += area;
                    fillPolygons.Add(polygon);
                }
                var heightPolygon = new Polygon3D();
                for (int j = 0; j < fsPtList.Count; j++)
                {
                    // Each vertex keeps its plan X and Y, and Z becomes the second-surface Z minus
                    // the first-surface Z. Example: 100.0 and 101.5 give a height of 1.5.
                    heightPolygon.PtList.Add(new Point3D(fsPtList[j].X, fsPtList[j].Y, (ssPtList[j].Z - fsPtList[j].Z)));
                }
                surfaceVolumes.Add(heightPolygon);
            }

            if (CutFillChromeOption == CutFillColorEnum.MonoChromeOnly)
            {
                View.RenderContourMultiChrome(surfaceVolumes);
            }


            // Overlapping cut polygons are unioned into polygons with holes tagged true, and fill
            // polygons are tagged false. Both sets go to the monochrome contour render together,
            // while the mesh is drawn from the un-merged polygons.
            var cut = CGAPIInteropWrapper
                .PolygonUnion(cutPolygons.Select(poly => poly.ToPolygonD()).ToList())
                .Select(polyHole => new Tuple<PolyHoles, bool>(polyHole, true));
            View.RenderMesh(cutPolygons);

            var fill = CGAPIInteropWrapper
                .PolygonUnion(fillPolygons.Select(poly => poly.ToPolygonD()).ToList())
                .Select(polyHole => new Tuple<PolyHoles, bool>(polyHole, false));
            View.RenderMesh(fillPolygons);
            View.RenderContourMonoChrome(cut.Concat(fill));

            return new Tuple<double, double>(cutArea, fillArea);
        }

        private Tuple<double, double> Render(AsBuiltResultNative asBuiltResultNative)
        {
            return Render(asBuiltResultNative.PolyHedrons);
        }

        [System.Obsolete("Should use Render 2 whenever possible")]
        private Tuple<double, double> Render(List<PolyHedron> surfaceVolume)
        {
            this.View.Configure(this.cutFillLayerSettings);
            double cutArea = 0;
            double fillArea = 0;

            for (int i = 0; i < surfaceVolume.Count; i++)
            {
                var polyHedron = surfaceVolume[i];
                var volume = polyHedron.Volume();
                var faceIndex = polyHedron.FaceList[0];
                var fsPtList = polyHedron.PtList.Take(faceIndex.NodeIndex.Count);
                if (Epsilon.IsValueZero(volume))
                {
                    continue;
                }
                var isCut = volume < 0;
                View.DrawFace(fsPtList, isCut);
                var polygon = new Polygon3D(fsPtList.ToList());
                var area = polygon.Area();
                if (isCut)
                {
                    cutArea += area;
                }
                else
                {
                    fillArea += area;
                }
                View.RenderMesh(polygon);

            }

            return new Tuple<double, double>(cutArea, fillArea);
        }

        protected override void OnShow(IEnumerable<string> items)
        {
        }

        protected override void OnGenerate(System.Threading.CancellationToken token)
        {
        }

        /// <summary>
        /// Rendering is the subclass's whole contribution to Draw; the base class adds cut lines
        /// and the grid afterwards.
        /// </summary>
        protected override void OnDraw()
        {
            this.Render();
        }
    }
}
