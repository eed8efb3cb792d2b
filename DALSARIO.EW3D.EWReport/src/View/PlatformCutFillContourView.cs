/*
 * Draws a cut/fill contour view of platform surfaces into a VectorDraw document and exports it
 * with a legend. Layers come from a per-layer settings dictionary, which also supplies the cut
 * color (Common layer) and fill color (Fill layer). Surfaces can be drawn as an elevation-gradient
 * polyface ("multi chrome") or as cut/fill hatches ("mono chrome"). The ShowMultiLegend flag
 * decides which of the two sets is visible and which legend is built. Legends are painted live
 * after every redraw; for export they are added to the document only between AddLegendToDraw and
 * RemoveLegendFromDraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Contours;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Constants;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace DALSARIO.EW3D.EWReport.View
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    using CutSection = DALSARIO.EW3D.Data.CutSection;
    public class PlatformCutFillContourView : IDisposable
    {
        private static readonly string MeshLayerName = "Mesh";
        /// <summary>
        /// Gradient polyfaces whose visibility follows ShowMultiLegend; the Configure and export
        /// methods rewrite their gradient stops in place.
        /// </summary>
        private List<vdPolyface> ContourMultiChrome { get; set; } = new List<vdPolyface>();
        /// <summary>
        /// Cut/fill hatches, shown only while ShowMultiLegend is false.
        /// </summary>
        private List<vdFigure> ContourMonoChrome { get; set; } = new List<vdFigure>();

        /// <summary>
        /// Elevation range of the last surface passed to RenderContourMultiChrome; both stay 0
        /// until then and drive gradient stops and legend labels.
        /// </summary>
        private double maxZ;
        private double minZ;
        /// <summary>
        /// Render mode saved by BeforeExporting and put back by AfterExporting.
        /// </summary>
        private vdRender.Mode _renderMode;

        public VDraw VDraw { get; private set; }
        public ContourData CData { get; private set; }
        public List<LineD> ContourLine { get; private set; }
        public Color MaxColor { get; set; }
        public Color MinColor { get; set; }
        public double ContourLevel { get; set; }
        public Color CutLineColor { get; set; }
        public double TextHeight { get; set; }

        public Color BackColor
        {
            get { return VDraw.BackColorEx; }
            set { VDraw.BackColorEx = value; }
        }

        public bool ShowCutLine { get; set; }
        public bool ShowMeshLine { get; set; }

        private bool _showMultiLegend = false;

        /// <summary>
        /// Setting this switches the visible surface set immediately, so it also works after
        /// surfaces are already drawn.
        /// </summary>
        public bool ShowMultiLegend
        {
            get => _showMultiLegend;
            set
            {
                _showMultiLegend = value;
                UpdateLegendVisibility();
            }
        }

        /// <summary>
        /// Multi and mono figures are kept mutually exclusive: one set is made visible and the
        /// other hidden. The document update and refresh make the change appear without waiting for
        /// another event.
        /// </summary>
        private void UpdateLegendVisibility()
        {
            foreach (var figure in ContourMultiChrome)
            {
                figure.visibility = ShowMultiLegend ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;
            }

            foreach (var figure in ContourMonoChrome)
            {
                figure.visibility = ShowMultiLegend ? vdFigure.VisibilityEnum.Invisible : vdFigure.VisibilityEnum.Visible;
            }

            VDraw.Doc.Update();
            VDraw.Refresh();
        }

        public string CutLegendText { get; set; }
        public string FillLegendText { get; set; }

        private Dictionary<CutFillContourLayers, DetailCutFillContour> layerSettings;

        public PlatformCutFillContourView(
            VectorDrawUtilities.WinForm.VDraw vdraw,
            Dictionary<CutFillContourLayers, DetailCutFillContour> cutFilllayerSettings)
        {
            // VDraw must be assigned before Configure, because Configure resolves layers through
            // VDraw.Doc.
            ContourLevel = 10;
            VDraw = vdraw;
            VDraw.MouseUp += VDraw_MouseUp;
            VDraw.DrawAfter += VDraw_DrawAfter;
            CutLineColor = Color.Red;
            Configure(cutFilllayerSettings);
            featureDrawings.Add(new TracingFeatureDrawing(vdraw.Doc));
        }

        /// <summary>
        /// Applies each setting's visibility and pen color to its layer, creating the layer if
        /// needed. Common and Fill must both be keys, or the dictionary indexers throw. Existing
        /// gradient polyfaces keep their elevation stops but get new colors: stop i takes the blend
        /// i / ContourLevel from MinColor toward MaxColor. With ContourLevel 10, stop 5 is the
        /// midpoint color.
        /// </summary>
        public void Configure(Dictionary<CutFillContourLayers, DetailCutFillContour> cutFillLayerSettings)
        {
            layerSettings = cutFillLayerSettings;
            MaxColor = cutFillLayerSettings[CutFillContourLayers.Common].PenSystemColor;
            MinColor = cutFillLayerSettings[CutFillContourLayers.Fill].PenSystemColor;
            foreach (var pair in cutFillLayerSettings)
            {
                var layer = GetLayer(pair.Key);
                layer.On = pair.Value.IsVisible;
                layer.PenColor = new vdColor(pair.Value.PenSystemColor);
                layer.Update();
            }

            //setup multi chrome legends' color
            ColorRange colorRange = new ColorRange();
            colorRange.GenerateRange(maxZ, minZ, MaxColor, MinColor);
            foreach (var item in ContourMultiChrome)
            {
                var newColors = new ElevatedGradientColors();
                for (int i = 0; i < item.GradientColors.Elevations.Count; i++)
                {
                    double val = item.GradientColors.Elevations[i];
                    Color c = RGBHSL.GetColorInterpolate(MinColor, MaxColor, i / ContourLevel);
                    newColors.SetAt(val, c);
                }

                item.GradientColors = newColors;

                item.Update();
            }
        }

        /// <summary>
        /// Returns null for a layer type with no setting. Otherwise it finds the layer by the
        /// setting's name, or adds it with the configured pen color and visibility. Drawing code
        /// therefore may assign a null layer when a setting is absent.
        /// </summary>
        private vdLayer GetLayer(CutFillContourLayers layerType)
        {
            vdDocument doc = VDraw.Doc;
            if (!layerSettings.ContainsKey(layerType))
            {
                return null;
            }

            var layerSetting = layerSettings[layerType];

            vdLayer commonLayer = doc.Layers.FindName(layerSetting.Name);
            if (commonLayer == null)
            {
                commonLayer = (vdLayer)doc.Layers.Add(layerSetting.Name);
                commonLayer.PenColor = new vdColor(layerSetting.PenSystemColor);
                commonLayer.On = layerSetting.IsVisible;
            }

            return commonLayer;
        }

        /// <summary>
        /// Only detaches the two handlers attached in the constructor; the VDraw control and its
        /// document are not disposed here.
        /// </summary>
        public void Dispose()
        {
            VDraw.DrawAfter -= VDraw_DrawAfter;
            VDraw.MouseUp -= VDraw_MouseUp;
        }

        public void ZoomAll()
        {
            VDraw.ZoomAll();
        }

        /// <summary>
        /// The legend is added just for the AutoCAD export and removed right after, so it is saved
        /// in the file but not left in the document.
        /// </summary>
        public void Export(string fileName)
        {
            AddLegendToDraw();
            VDraw.ExportAutoCAD("", fileName);
            RemoveLegendFromDraw();
        }

        public void ZoomExtent()
        {
            VDraw.ZoomExtent();
        }

        /// <summary>
        /// Polygons with two or fewer points are white. Otherwise the centroid Z is compared with
        /// zLevel using a 0.0001 tolerance. With zLevel 10, a centroid of 9.99995 exceeds 9.9999
        /// and gets MaxColor; a centroid of 9.9 gets MinColor.
        /// </summary>
        private Color FindColor(CPolygon cPolygon, double zLevel)
        {
            var points = cPolygon.Points;
            if (points.Count <= 2)
            {
                return Color.White;
            }

            var platformPlane = new Polygon3D(points);
            var centroid = platformPlane.Centroid();

            if (centroid.Z > (zLevel - 0.0001))
            {
                return MaxColor;
            }

            if (centroid.Z < (zLevel + 0.0001))
            {
                return MinColor;
            }

            return Color.White;
        }

        /// <summary>
        /// Outlines only: each polygon is added unfilled on the layer for layerType.
        /// </summary>
        public void DrawPolygon(IEnumerable<PolygonD> polys, CutFillContourLayers layerType)
        {
            foreach (var item in polys)
            {
                var poly = VDraw.AddPolygon(item);
                poly.Me.Layer = GetLayer(layerType);
                poly.FillMode = FillModeConstant.None;
            }
        }

        /// <summary>
        /// Builds one vdMesh from all polygons, each polygon becoming one face. Points are appended
        /// without sharing, so polygons of 4 and 3 points give faces [0,1,2,3] and [4,5,6].
        /// </summary>
        private void DrawMesh(IEnumerable<Polygon3D> polys)
        {
            List<Point3D> points = new List<Point3D>();
            List<IList<int>> indexes = new List<IList<int>>();

            foreach (var item in polys)
            {
                int first = points.Count;
                points.AddRange(item.PtList);
                var indexList = new List<int>();
                for (int i = 0; i < item.PtList.Count; i++)
                {
                    indexList.Add(first + i);
                }

                indexes.Add(indexList);
            }

            vdMesh mesh = new vdMesh(points.ToGPoints(), indexes, VDraw.Doc);
            mesh.Layer = GetLayer(CutFillContourLayers.RetainingStructure);
            VDraw.Doc.Model.Entities.Add(mesh);
        }

        /// <summary>
        /// Cut faces go on the Common layer in MaxColor and fill faces on the Fill layer in
        /// MinColor. The pen uses the fill color and the boundary is hidden, so the face shows as
        /// one flat patch.
        /// </summary>
        public void DrawFace(IEnumerable<Point3D> points, bool cut)
        {
            var poly = VDraw.AddPolygon(points.ToList());
            poly.FillSystemColor = cut ? MaxColor : MinColor;
            poly.Me.Layer = GetLayer(cut ? CutFillContourLayers.Common : CutFillContourLayers.Fill);
            poly.FillMode = FillModeConstant.Solid;
            poly.HatchProperties.DrawBoundary = false;
            poly.PenStyle = PenStyleConstant.Solid;
            poly.PenSystemColor = poly.FillSystemColor;
        }

        public void DrawCutLine(List<CutSection> cutlines)
        {
            if (!ShowCutLine)
            {
                return;
            }

            // FirstOrDefault gives null if there is no cut-line feature drawing, so the null check
            // below covers that case and a drawing of another type under that name.
            var cutLine = featureDrawings.FirstOrDefault(p => p.Name == FeatureDrawingNames.CutLine) as CutLineFeatureDrawing;

            if (cutLine != null)
            {
                cutLine.CutLines = cutlines;
                cutLine.Draw();
            }
        }

        /// <summary>
        /// Draws all platform bounds as a single mesh, then labels each platform that has a
        /// non-empty name. Each label sits at the 2D centroid of the platform's bound, lifted to
        /// the average Z of its points, on the PlatformName layer. Its text style is the one named
        /// after that layer setting.
        /// </summary>
        public void DrawPlatformMark(List<Platform> platforms)
        {
            DrawMesh(platforms.Select(p => p.PolyBound3D()));

            var textLayer = GetLayer(CutFillContourLayers.PlatformName);
            var textSettings = layerSettings[CutFillContourLayers.PlatformName];
            vdTextstyle textStyle = VDraw.Doc.TextStyles.FindName(textSettings.Name);
            foreach (var platform in platforms)
            {
                if (platform.Name == string.Empty)
                {
                    continue;
                }

                var center = new Point3D(platform.PolyBound().Centroid, platform.PtList.Average(r => r.Z));
                var text = new vdText(VDraw.Doc);
                text.TextString = platform.Name;
                text.InsertionPoint = center.ToGPoint();
                text.Layer = textLayer;
                text.Style = textStyle;
                VDraw.Doc.Model.Entities.Add(text);
            }
        }

        /// <summary>
        /// The shared Mesh layer is created switched off and white, so rendered meshes stay hidden
        /// until ShowMesh(true). Polygons with fewer than 3 points are dropped, and the rest go
        /// into one vdPolygons entity.
        /// </summary>
        public void RenderMesh(List<Polygon3D> polygons)
        {
            var doc = VDraw.Doc;
            vdLayer layer = doc.Layers.FindName(MeshLayerName);
            if (layer == null)
            {
                layer = (vdLayer)doc.Layers.Add(MeshLayerName);
                layer.PenColor = new vdColor(System.Drawing.Color.White);
                layer.On = false;
            }

            List<gPoints> tris = new List<gPoints>();
            foreach (var mesh in polygons)
            {
                if (mesh.PtList.Count < 3)
                {
                    continue;
                }

                tris.Add(mesh.ToGPoints());
            }


            vdPolygons polygon =
                new vdPolygons(doc, tris, layer);
            doc.Model.Entities.AddItem(polygon);
        }

        [Obsolete("use another method with same name but different overload")]
        public void RenderMesh(Polygon3D platformMesh)
        {
            if (platformMesh.PtList.Count < 3)
            {
                return;
            }

            var doc = VDraw.Doc;
            vdLayer layer = doc.Layers.FindName(MeshLayerName);
            if (layer == null)
            {
                layer = (vdLayer)doc.Layers.Add(MeshLayerName);
                layer.PenColor = new vdColor(System.Drawing.Color.White);
                layer.On = false;
            }

            var polyLine = platformMesh.GetClosedPolyLine(doc);
            polyLine.Layer = layer;
            doc.Model.Entities.AddItem(polyLine);
        }

        /// <summary>
        /// Must be paired with AfterExporting, which restores _renderMode and undoes the rekeying.
        /// Each gradient stop is moved from its meter elevation to the same elevation converted to
        /// exportingUnit, and keeps its color, which is looked up by the old key. The export legend
        /// is also added.
        /// </summary>
        public void BeforeExporting(DALSARIO.Utilities.Measurements.Unit exportingUnit)
        {
            _renderMode = VDraw.Doc.RenderMode;
            VDraw.Doc.RenderMode = vdRender.Mode.Shade;
            foreach (var item in ContourMultiChrome)
            {
                var newColors = new ElevatedGradientColors();
                for (int i = 0; i < item.GradientColors.Elevations.Count; i++)
                {
                    double val = item.GradientColors.Elevations[i];
                    var newVal = Utilities.Measurements.Measurement.Convert(val,
                        Utilities.Measurements.Unit.Meter, exportingUnit);
                    newColors.SetAt(newVal, item.GradientColors[val]);
                }

                item.GradientColors = newColors;
            }

            AddLegendToDraw();
        }

        /// <summary>
        /// Reverses BeforeExporting: converts stops from exportingUnit back to meters, restores the
        /// saved render mode and removes the export legend. Calling it without a preceding
        /// BeforeExporting would rekey stops that were never converted.
        /// </summary>
        public void AfterExporting(DALSARIO.Utilities.Measurements.Unit exportingUnit)
        {
            VDraw.Doc.RenderMode = _renderMode;
            foreach (var item in ContourMultiChrome)
            {
                var newColors = new ElevatedGradientColors();
                for (int i = 0; i < item.GradientColors.Elevations.Count; i++)
                {
                    double val = item.GradientColors.Elevations[i];
                    var newVal = Utilities.Measurements.Measurement.Convert(val, exportingUnit,
                        Utilities.Measurements.Unit.Meter);
                    newColors.SetAt(newVal, item.GradientColors[val]);
                }

                item.GradientColors = newColors;
            }

            RemoveLegendFromDraw();
        }

        /// <summary>
        /// Sets maxZ/minZ from every point, so an empty list throws from Max. Each polygon is split
        /// into triangles, zero-area triangles are dropped, and the rest are merged into one
        /// polyface.
        /// </summary>
        public void RenderContourMultiChrome(List<Polygon3D> polygonList)
        {
            maxZ = polygonList.Max(e => e.PtList.Max(pt => pt.Z));
            minZ = polygonList.Min(e => e.PtList.Min(pt => pt.Z));

            vdPolyface polyFace = new vdPolyface(VDraw.Doc);
            var tris = polygonList.SelectMany(poly => poly.BreakIntoTriangles()).ToList().ToGTriangles();
            tris.RemoveZeroAreaTriangles();
            polyFace.MergeTriangles(tris);
            RenderContourMultiChrome(polyFace);
        }

        /// <summary>
        /// Only the new polyface is tracked afterwards, so visibility toggles and recoloring no
        /// longer reach earlier ones. ContourLevel + 1 stops span minZ to maxZ. With minZ 100, maxZ
        /// 200 and ContourLevel 10, stop 3 sits at 130 with a color 30% of the way from MinColor to
        /// MaxColor.
        /// </summary>
        private void RenderContourMultiChrome(vdPolyface polyFace)
        {
            ContourMultiChrome.Clear();
            ColorRange colorRange = new ColorRange();
            colorRange.GenerateRange(maxZ, minZ, MaxColor, MinColor);

            var contourColor = new ElevatedGradientColors();
            for (int i = 0; i <= ContourLevel; i++)
            {
                Color c = RGBHSL.GetColorInterpolate(MinColor, MaxColor, i / ContourLevel);
                double val = minZ + (maxZ - minZ) * i / ContourLevel;
                contourColor.SetAt(val, c);
            }

            polyFace.GradientColors = contourColor;
            polyFace.visibility = ShowMultiLegend ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;
            ContourMultiChrome.Add(polyFace);
            polyFace.Update();
            VDraw.Doc.ActiveLayOut.Entities.AddItem(polyFace);
        }

        /// <summary>
        /// Same as the list overload, but takes the range and triangles from the element's
        /// coordinates.
        /// </summary>
        public void RenderContourMultiChrome(ElementCoordinate3D elementCoord)
        {
            maxZ = elementCoord.Coordinates.Max(e => e.Z);
            minZ = elementCoord.Coordinates.Min(e => e.Z);

            var tris = elementCoord.TriangleList().ToGTriangles();
            tris.RemoveZeroAreaTriangles();
            vdPolyface polyFace = new vdPolyface(VDraw.Doc);
            polyFace.MergeTriangles(tris);
            RenderContourMultiChrome(polyFace);
        }


        /// <summary>
        /// Each tuple is a region with holes plus a cut flag (true = cut). The region becomes a
        /// solid hatch on the Common or Fill layer, with pen and fill colors by layer. Holes with
        /// no points are left out of the hatch curves. Closed outline polylines for the exterior
        /// and every hole go on the CutBoundary or FillBoundary layer.
        /// </summary>
        public void RenderContourMonoChrome(IEnumerable<Tuple<PolyHoles, bool>> cData)
        {
            ContourMonoChrome.Clear();
            foreach (var data in cData)
            {
                var polyHatch = new vdPolyhatch(VDraw.Doc);
                var isCut = data.Item2;

                var contourColor = GetLayer(isCut ? CutFillContourLayers.Common : CutFillContourLayers.Fill);
                AddCurves(polyHatch.PolyCurves, data.Item1.Exterior);
                foreach (var hole in data.Item1.Interiors.Where(h => h.PointList.Any()))
                {
                    AddCurves(polyHatch.PolyCurves, hole);
                }

                polyHatch.Layer = contourColor;
                polyHatch.PenColor.ByLayer = true;

                polyHatch.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
                polyHatch.visibility = !ShowMultiLegend ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;
                polyHatch.HatchProperties.FillColor.ByLayer = true;
                polyHatch.HatchProperties.FillBkColor.ByLayer = true;
                ContourMonoChrome.Add(polyHatch);

                VDraw.Doc.ActiveLayOut.Entities.Add(polyHatch);

                //提示线
                var topLayer = GetLayer(isCut ? CutFillContourLayers.CutBoundary : CutFillContourLayers.FillBoundary);
                var topLine = new vdPolyline(VDraw.Doc);
                topLine.VertexList = data.Item1.Exterior.PointList.ToVertex();

                topLine.Layer = topLayer;
                topLine.Flag = VdConstPlineFlag.PlFlagCLOSE;
                VDraw.Doc.ActiveLayOut.Entities.Add(topLine);

                //洞的话
                foreach (var hole in data.Item1.Interiors)
                {
                    vdPolyline holeLine = new vdPolyline(VDraw.Doc);
                    holeLine.VertexList = hole.PointList.ToVertex();

                    holeLine.Layer = topLayer;
                    holeLine.Flag = VdConstPlineFlag.PlFlagCLOSE;
                    VDraw.Doc.ActiveLayOut.Entities.Add(holeLine);
                }
            }

            VDraw.ZoomExtent();
        }

        /// <summary>
        /// Degenerate outlines yield null from CreateCurves and are skipped, so they add no hole or
        /// boundary to the hatch.
        /// </summary>
        private void AddCurves(vdPolyCurves target, PolygonD poly)
        {
            var curves = CreateCurves(poly);
            if (curves != null)
            {
                target.AddItem(curves);
            }
        }

        /// <summary>
        /// Removes repeated and collinear vertices and drops a closing vertex equal to the first.
        /// Null is returned when fewer than 3 vertices remain or the absolute area is under 1e-8.
        /// </summary>
        private vdCurves CreateCurves(PolygonD poly)
        {
            VPolyline plineD = VDraw.CreatePolygon(poly.PointList);
            plineD.VertexList.RemoveEqualPoints();
            plineD.VertexList.RemoveInLinePoints();

            // if first vertex and last vertex are same,remove last
            if (plineD.VertexList[0].AreEqual(plineD.VertexList[plineD.VertexList.Count - 1]))
            {
                plineD.VertexList.RemoveItem(plineD.VertexList[plineD.VertexList.Count - 1]);
            }

            if (plineD.VertexList.Count < 3 || Math.Abs(plineD.Area) < 1e-8)
            {
                return null;
            }

            return new vdCurves(new[] { plineD.Me });
        }

        /// <summary>
        /// Has no effect until a RenderMesh overload has created the Mesh layer.
        /// </summary>
        public void ShowMesh(bool show)
        {
            vdLayer layer = VDraw.Doc.Layers.FindName(MeshLayerName);
            if (layer != null)
            {
                layer.On = show;
            }
        }

        public void ShowCutFillChrome(bool showMultiChrome)
        {
            ShowMultiLegend = showMultiChrome;
        }

        /// <summary>
        /// Line width scales with length: a 20-unit line is drawn 2 units wide.
        /// </summary>
        private void DrawZeroCutLine(List<LineD> lineList)
        {
            foreach (var l in lineList)
            {
                var line = VDraw.AddLine(l);
                line.PenSystemColor = Color.Yellow;
                line.PenWidth = l.Length / 10.0;
            }
        }

        /// <summary>
        /// Starts from the visible-entity bounds already widened by GetBoundingBox, then inflates
        /// them by half their width and height so the legend has room beside the drawing.
        /// </summary>
        private Box ExportBoundingBox()
        {
            var box = GeometryConvert.ToRect(GetBoundingBox(true));
            box.Inflate(0.5 * box.Width, 0.5 * box.Height);
            return GeometryConvert.ToBox(box);
        }

        /// <summary>
        /// The box is the export area when exporting, otherwise the current view. The legend is a
        /// column of ContourLevel + 1 cells, each 1/20 of the box in width and height, stacked
        /// upward from its bottom-left corner. A 200 x 100 box gives 10 x 5 cells.
        /// </summary>
        private List<vdFigure> ConstructMultiLegends(bool export)
        {
            List<vdFigure> legends = new List<vdFigure>();
            var box = export ? ExportBoundingBox() : VDraw.DrawToMem.vd.ClipBounds.ToBox();
            var org = new gPoint(box.Left, box.Bottom);
            var tr = new gPoint(box.Right, box.Top);
            var br = new gPoint(box.Right, box.Bottom);
            ColorRange colorRange = new ColorRange();
            colorRange.GenerateRange(maxZ, minZ, MaxColor, MinColor);

            var x = org.x;
            var y = org.y;
            var lengthSectioning = 20;

            var width = (br.x - org.x) / lengthSectioning;
            var height = (tr.y - br.y) / lengthSectioning;
            for (int i = 0; i <= ContourLevel; i++)
            {
                Point3D insertPoint = new Point3D(x, y + i * height, 0);
                vdRect rect = new vdRect(VDraw.Doc, insertPoint.ToGPoint(), width, height, 0);
                rect.HatchProperties = new vdHatchProperties();
                Color c = RGBHSL.GetColorInterpolate(MinColor, MaxColor, i / ContourLevel);
                rect.HatchProperties.FillColor.SystemColor = c;
                rect.Layer = GetLayer(CutFillContourLayers.Common);
                rect.HatchProperties.FillMode = VdConstFill.VdFillModeSolid;
                legends.Add(rect);
                // The label divides the stop elevation by 1000 before adding " m". For example,
                // minZ 0, maxZ 5000 and ContourLevel 10 give 1.50 m at i = 3.
                var val = (minZ + i * (maxZ - minZ) / ContourLevel) / 1000.0;
                string text = val.ToString("0.00") + " m";

                // The text starts at the cell's top-right corner on the baseline, with a height
                // equal to the cell height.
                vdText txt = new vdText(VDraw.Doc, text, (insertPoint + new Point3D(width, height, 0)).ToGPoint(),
                    rect.Height);
                txt.Layer = GetLayer(CutFillContourLayers.RetainingStructure);
                txt.VerJustify = VdConstVerJust.VdTextVerBaseLine;
                legends.Add(txt);
            }

            return legends;
        }

        /// <summary>
        /// Two cells of the same 1/20 size: cut in MaxColor one cell above the box bottom, and fill
        /// in MinColor above it. Blank legend texts fall back to "cut" and "fill".
        /// </summary>
        private List<vdFigure> ConstructMonoLegend(bool export)
        {
            List<vdFigure> legends = new List<vdFigure>();
            var box = export ? ExportBoundingBox() : VDraw.DrawToMem.vd.ClipBounds.ToBox();
            var org = new gPoint(box.Left, box.Bottom);
            var tr = new gPoint(box.Right, box.Top);
            var br = new gPoint(box.Right, box.Bottom);
            var x = org.x;
            var y = org.y;

            var lengthSectioning = 20;

            var width = (br.x - org.x) / lengthSectioning;
            var height = (tr.y - br.y) / lengthSectioning;

            var cutPoint = new Point3D(x, y + 1 * height, 0);
            vdRect cutRect = new vdRect(VDraw.Doc, cutPoint.ToGPoint(), width, height, 0);
            cutRect.HatchProperties = new vdHatchProperties();
            cutRect.HatchProperties.FillColor.SystemColor = MaxColor;
            cutRect.Layer = GetLayer(CutFillContourLayers.Common);
            cutRect.HatchProperties.FillMode = VdConstFill.VdFillModeSolid;
            legends.Add(cutRect);

            var cutText = string.IsNullOrWhiteSpace(CutLegendText) ? "cut" : CutLegendText;
            vdText cutTextVD = new vdText(VDraw.Doc, cutText, (cutPoint + new Point3D(width, height, 0)).ToGPoint(), cutRect.Height);
            cutTextVD.Layer = GetLayer(CutFillContourLayers.CutOutline);
            cutTextVD.VerJustify = VdConstVerJust.VdTextVerBaseLine;
            legends.Add(cutTextVD);

            var fillPoint = new Point3D(x, y + 2 * height, 0);
            vdRect fillRect = new vdRect(VDraw.Doc, fillPoint.ToGPoint(), width, height, 0);
            fillRect.HatchProperties = new vdHatchProperties();
            fillRect.HatchProperties.FillColor.SystemColor = MinColor;
            fillRect.Layer = GetLayer(CutFillContourLayers.Fill);
            fillRect.HatchProperties.FillMode = VdConstFill.VdFillModeSolid;
            legends.Add(fillRect);

            var fillText = string.IsNullOrWhiteSpace(FillLegendText) ? "fill" : FillLegendText;
            vdText fillTextVD = new vdText(VDraw.Doc, fillText, (fillPoint + new Point3D(width, height, 0)).ToGPoint(), fillRect.Height);
            fillTextVD.Layer = GetLayer(CutFillContourLayers.FillOutline);
            fillTextVD.VerJustify = VdConstVerJust.VdTextVerBaseLine;
            legends.Add(fillTextVD);
            return legends;
        }

        private List<vdFigure> ConstructLegends(bool export)
        {
            if (ShowMultiLegend) return ConstructMultiLegends(export);
            return ConstructMonoLegend(export);
        }

        /// <summary>
        /// Box of the model entities, counting only visible ones when asked, widened with AddWidth
        /// by 5% of its width.
        /// </summary>
        private Box GetBoundingBox(bool onlyVisible)
        {
            var modelBox = VDraw.Doc.Model.Entities.GetBoundingBox(onlyVisible, true);
            var width = modelBox.Width * 0.05;

            modelBox.AddWidth(width);
            return modelBox;
        }

        /// <summary>
        /// Removes only the figures stored by the last AddLegendToDraw.
        /// </summary>
        private void RemoveLegendFromDraw()
        {
            foreach (var item in legendCache)
            {
                VDraw.Doc.ActionLayout.Entities.RemoveItem(item);
            }
        }

        private List<vdFigure> legendCache = new List<vdFigure>();

        /// <summary>
        /// Replaces legendCache with freshly built export legends, so each AddLegendToDraw should
        /// be followed by RemoveLegendFromDraw before the next one.
        /// </summary>
        private void AddLegendToDraw()
        {
            legendCache = ConstructLegends(true);
            foreach (var item in legendCache)
            {
                VDraw.Doc.ActionLayout.Entities.AddItem(item);
            }
        }

        /// <summary>
        /// Built from the current view and painted straight onto the active render without being
        /// added to the document. The legend therefore follows zoom and pan but is never saved.
        /// </summary>
        public void ShowLegend()
        {
            var legends = ConstructLegends(false);
            foreach (var item in legends)
            {
                item.Draw(VDraw.Doc.ActiveRender);
            }
        }

        #region 用于显示各类外部设计图纸

        /// <summary>
        /// 配置勘察电子地图
        /// </summary>
        public void ConfigureTracing(TracingInfo tracingInfo, bool show = false)
        {
            // Does nothing when the file is missing or no tracing feature exists. The file is
            // loaded only once, with the origin set before loading; later calls just redraw and
            // apply show, always keeping the tracing beneath other entities.
            if (!File.Exists(tracingInfo.FilePath))
            {
                return;
            }

            var tracingFeature = featureDrawings.FirstOrDefault(p => p.Name == FeatureDrawingNames.Tracing) as
                TracingFeatureDrawing;

            if (tracingFeature == null)
            {
                return;
            }

            if (!tracingFeature.TracingLoaded)
            {
                tracingFeature.Origin = tracingInfo.OriginPoint;
                tracingFeature.Load(tracingInfo.FilePath);
            }

            tracingFeature.Draw();
            tracingFeature.ShowFeature(show);
            tracingFeature.ShowOnTop = false;
        }

        /// <summary>
        /// Returns the first feature of type T, or null when there is none.
        /// </summary>
        public T GetFeature<T>() where T : FeatureDrawing
        {
            return featureDrawings.FirstOrDefault(p => p is T) as T;
        }

        private readonly List<FeatureDrawing> featureDrawings = new List<FeatureDrawing>();

        [Flags]
        public enum Feature
        {
            Default = 0,
            CutLine = 1,
            Grid = 2,
            Mesh = 3,
            RetainingStructure = 4,
            Tracing = 5
        }

        #endregion

        #region UI Events

        /// <summary>
        /// Repaints the legend after each document draw, so every refresh updates it.
        /// </summary>
        private void VDraw_DrawAfter(object sender, DrawAfterEventArgs e)
        {
            ShowLegend();
        }

        /// <summary>
        /// The refresh triggers DrawAfter, which redraws the legend for the view left after the
        /// mouse action.
        /// </summary>
        private void VDraw_MouseUp(object sender, MouseEventArgs e)
        {
            VDraw.Refresh();
        }

        #endregion
    }
}
