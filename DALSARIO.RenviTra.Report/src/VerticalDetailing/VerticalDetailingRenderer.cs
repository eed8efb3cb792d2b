/*
 * Lays out road vertical-profile sheets in a VectorDraw document. Regen first clears earlier
 * output and sets up layers and text styles. Then, for each road and each of its vertical
 * segments, it draws a band table, the profile, curve and VIP labels and captions into one block.
 * It inserts that block at an insertion point that moves down with every segment. Settings,
 * LayerProvider and the two road dictionaries are the shared state every drawing method reads.
 * Each insert and block is tagged with SpecialTag, and each insert carries viewport data in its
 * XProperties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.Road;
using DALSARIO.Utilities.Utils;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.RenviTra.Engine;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    /// <summary>
    /// Renders every road in RoadSettings, one block insert per vertical segment, with the band
    /// table drawn below a baseline y and the profile drawn above it.
    /// </summary>
    public class VerticalDetailingRenderer
    {
        /// <summary>
        /// XProperty tag put on every generated insert and block; Dispose finds and removes
        /// document items by this tag.
        /// </summary>
        public static string SpecialTag = "VDR";
        /// <summary>
        /// Vertical gap between stacked segment drawings, used in place of the computed gap when
        /// FixTableSpaceOffset is true.
        /// </summary>
        private static double TABLESPACEOFFSET = 100000;
        private static double TableHeaderFactor = 1.2; //1.2 added here for apperance, it is not pixel perfect

        /// <summary>
        /// The document all figures, layers, text styles and blocks are created in.
        /// </summary>
        private readonly vdDocument _document;
        /// <summary>
        /// Must be assigned before Regen or RefreshLayer, because the scales, decimals and
        /// background colour are read from it without a null check.
        /// </summary>
        public IVertDetailingSettings Settings { get; set; }

        /// <summary>
        /// Must be assigned before Regen or RefreshLayer; it supplies layer and text style names,
        /// and the same names are used to look items up again in the document.
        /// </summary>
        public ILayerProvider<LineLayerEnum, TextLayerEnum> LayerProvider { get; set; }

        /// <summary>
        /// Keys decide which roads are drawn. Each value's TableEntries list gives the table rows
        /// from top to bottom.
        /// </summary>
        public Dictionary<IRoadString, RoadSpecificSettings> RoadSettings { get; }
        /// <summary>
        /// Every road drawn from RoadSettings must also be a key here, or the dictionary indexer
        /// throws when its segments are looked up.
        /// </summary>
        public Dictionary<IRoadString, RoadVerticalSegments> VerticalSegments { get; }

        /// <summary>
        /// When true, segments are spaced by TABLESPACEOFFSET instead of two scaled table rows.
        /// </summary>
        public bool FixTableSpaceOffset { get; set; } = false;

        public VerticalDetailingRenderer(vdDocument doc, Dictionary<IRoadString, RoadSpecificSettings> roadSettings, Dictionary<IRoadString, RoadVerticalSegments> verticalSegments)
        {
            _document = doc;
            // Undo recording is switched off for the document as soon as the renderer is built, so
            // the many entity additions and deletions are not recorded.
            _document.UndoHistory.PushEnable(false);
            RoadSettings = roadSettings;
            VerticalSegments = verticalSegments;
        }

        /// <summary>
        /// Unscaled row height is 2.5 times the table text height times 0.001; callers multiply by
        /// VerticalScale. For example, TextHeight 2 and VerticalScale 1000 give 0.005 × 1000 = 5.
        /// </summary>
        private double TableRowHeight => LayerProvider.GetTextLayer(TextLayerEnum.TableText).TextHeight * 0.001 * 2.5;

        /// <summary>
        /// Datum elevation for the road; every profile y is measured from it, as y + (elevation −
        /// bottom) × VerticalScale.
        /// </summary>
        private double BottomElevation(IRoadString selection)
        {
            return new ElevationHelper().BottomElevation(Settings, selection);
        }

        private double TopElevation(IRoadString selection)
        {
            return new ElevationHelper().TopElevation(selection);
        }

        /// <summary>
        /// Elevation span of the profile before scaling; DrawPart multiplies it by VerticalScale to
        /// get the drawn profile height.
        /// </summary>
        private double ProfileHeight(IRoadString selection)
        {
            return TopElevation(selection) - BottomElevation(selection);
        }

        /// <summary>
        /// Widest header among the road's table entries, or 0 when it has none; it sets how far the
        /// table headers and captions extend left of x = 0.
        /// </summary>
        private double TableHeaderWidth(IRoadString roadString)
        {
            double maxWidth = 0;
            foreach (var entry in RoadSettings[roadString].TableEntries)
            {
                maxWidth = Math.Max(maxWidth, entry.HeaderWidth);
            }
            return maxWidth;
        }


        /// <summary>
        /// Uses a fresh default config, so drawing starts at PointD.Empty and moves down from
        /// there.
        /// </summary>
        public void Regen(List<VertCurveLabelInfo> curveLabelInfo)
        {
            Regen(curveLabelInfo, VerticalDetailingConfig.Default);
        }

        /// <summary>
        /// Roads that are null or report CanDoVerticalDetailing false are skipped silently.
        /// Otherwise every table entry is initialised against the document before any segment is
        /// drawn.
        /// </summary>
        private void GenerateSingleRoad(IRoadString road, List<VertCurveLabelInfo> curveLabelInfo, VerticalDetailingConfig config)
        {
            if (road != null && road.CanDoVerticalDetailing)
            {
                foreach (var entry in RoadSettings[road].TableEntries)
                {
                    entry.Init(_document, LayerProvider, Settings, road);
                }
                DrawElements(road, curveLabelInfo, config);
            }
        }

        /// <summary>
        /// Full redraw. It removes the previous output, rebuilds layers, then draws each road in
        /// dictionary key order, sharing config so each segment lands below the one before.
        /// </summary>
        public void Regen(List<VertCurveLabelInfo> curveLabelInfo, VerticalDetailingConfig config)
        {
            // The reversal happens in place on the caller's list, so the caller sees the new order
            // after the call.
            curveLabelInfo.Reverse(); //To display in correct order due to bottom->top filling
            
            // Must run before drawing: it deletes the old tagged items and creates the layers and
            // text styles that the drawing code later finds by name.
            PrepareDocument(config);

            foreach (var road in RoadSettings.Keys)
            {
                GenerateSingleRoad(road, curveLabelInfo, config);
            }
            // Zooming happens once, after all roads, so the view covers every inserted segment.
            _document.ZoomExtents();
            _document.Redraw(true);
        }

        /// <summary>
        /// Removes generated output. Tagged entities are marked deleted first. Tagged blocks are
        /// deleted only when GetReferenceObjects reports no insert still using them. Layouts are
        /// then deleted and erased items cleared.
        /// </summary>
        public void Dispose()
        {
            var entities = _document.FindEntities(SpecialTag);
            foreach (var entity in entities)
            {
                entity.Deleted = true;
                entity.Update();
            }

            var blocks = _document.FindBlocks(SpecialTag);
            foreach (var block in blocks)
            {
                var objects = block.GetReferenceObjects(); //get vdInserts that use this block
                // A block still used by some insert is kept, so its geometry stays valid for that
                // insert.
                if (objects == null || objects.Length == 0)
                {
                    block.Deleted = true;
                    block.Update();
                }
            }
            _document.DeleteLayouts();
            _document.ClearEraseItems();
        }

        /// <summary>
        /// Re-applies layer colours, visibility, line types, text styles and background to layers
        /// found by name, without regenerating geometry. It expects the layers from an earlier
        /// Regen to exist.
        /// </summary>
        public void RefreshLayer()
        {
            PrepareLayers(layer => _document.Layers.FindName(layer.Name), txtLayer => _document.TextStyles.FindName(txtLayer.Name));

            _document.ActiveLayOut.BkColorEx = Settings.BackgroundColor;

            _document.Redraw(true);
        }

        /// <summary>
        /// Called once per Regen. It clears the old output, adds a layer and text style per
        /// provider entry, and sets the layout background.
        /// </summary>
        private void PrepareDocument(VerticalDetailingConfig config)
        {
            Dispose();

            PrepareLayers(
                layer => _document.Layers.Add(layer.Name),
                layer => _document.TextStyles.Add(layer.Name));

            _document.ActiveLayOut.BkColorEx = Settings.BackgroundColor;
        }

        /// <summary>
        /// Shared by Regen and RefreshLayer; the two delegates decide whether each layer or text
        /// style is added or looked up by name.
        /// </summary>
        private void PrepareLayers(Func<DetailLayer, vdLayer> createOrFindLayer, Func<DetailTextLayer, vdTextstyle> createOrFindTextLayer)
        {
            foreach (var layer in LayerProvider.LineLayers)
            {
                var lyr = createOrFindLayer(layer);
                lyr.PenColor = new vdColor(layer.PenSystemColor);
                lyr.On = layer.IsVisible;
                // Line type is looked up by name among the document's existing line types; none is
                // created here.
                lyr.LineType = _document.LineTypes.FindName(layer.LineTypeStr);
                lyr.LineWeight = (VdConstLineWeight)layer.LineWeight;
            }

            foreach (var txtLayer in LayerProvider.TextLayers)
            {
                // Each text layer also gets a drawing layer of the same name. Drawing code looks
                // up both the layer and the text style with that one name.
                var lyr = createOrFindLayer(txtLayer);
                lyr.PenColor = new vdColor(txtLayer.PenSystemColor);
                lyr.On = txtLayer.IsVisible;
                var textStyle = createOrFindTextLayer(txtLayer);
                textStyle.Bold = txtLayer.Bold;
                textStyle.FontFile = txtLayer.FontName;
                textStyle.IsItalic = txtLayer.Italic;
                // Text height is scaled by VerticalScale; for example, TextHeight 2.5 with
                // VerticalScale 500 gives 2.5 × 0.001 × 500 = 1.25.
                textStyle.Height = txtLayer.TextHeight * 0.001 * Settings.VerticalScale;
                textStyle.Extra.TextLine = (VectorDraw.Render.grTextStyleExtra.TextLineFlags)txtLayer.TextLineFlags;
                textStyle.Flag = (vdTextstyle.TextOrientationFlag)txtLayer.TextStyle;
                textStyle.WidthFactor = txtLayer.WidthFactor;
            }
        }

        /// <summary>
        /// Draws every vertical segment of one road in list order; each call moves
        /// config.InsertionPoint further down.
        /// </summary>
        private void DrawElements(IRoadString selection, List<VertCurveLabelInfo> curveLabelInfo, VerticalDetailingConfig config)
        {
            var segments = VerticalSegments[selection];

            foreach (var segment in segments.VerticalSegments)
            {
                AddVerticalDetailingSegment(selection, curveLabelInfo, config, segment);
            }
        }

        /// <summary>
        /// Builds one segment: it draws the figures at local y = 0, wraps them in a named block,
        /// inserts that block below the previous one, and attaches viewport data.
        /// </summary>
        private void AddVerticalDetailingSegment(IRoadString selection, List<VertCurveLabelInfo> curveLabelInfo, VerticalDetailingConfig config, VerticalDetailingSegmentInfo segment)
        {
            // Despite the variable name, this is the VIP label style; its height feeds the space
            // reserved for the VIP label stack.
            var tableTextLayer = LayerProvider.GetTextLayer(TextLayerEnum.VIPLabel);
            var tableTextLayerStyle = _document.TextStyles.FindName(tableTextLayer.Name);

            var profileTextLayer = LayerProvider.GetTextLayer(TextLayerEnum.Label);
            var profileTextLayerStyle = _document.TextStyles.FindName(profileTextLayer.Name);

            var scaleTextLayer = LayerProvider.GetTextLayer(TextLayerEnum.ScaleTxt);
            var scaleTextLayerStyle = _document.TextStyles.FindName(scaleTextLayer.Name);


            // Reserve below the table is the larger of one scaled row and 8 label heights plus 10
            // VIP label heights minus 10 × VerticalScale. For example, heights 2 and 2 with
            // VerticalScale 1 give 16 + 20 − 10 = 26, which beats a row of 5.
            var maxTableHeight = Math.Max(TableRowHeight * Settings.VerticalScale, (8 * profileTextLayerStyle.Height) + (10 * tableTextLayerStyle.Height) - (10 * Settings.VerticalScale)); //the 10 is hardspaing and doesnt haveto subtract
            // Adds room for the scale caption; with a scale text height of 2 the 26 becomes 30.
            maxTableHeight = maxTableHeight + 2 * scaleTextLayerStyle.Height; //two times the scaletext height

            // Default gap is two scaled rows, e.g. 10 when a scaled row is 5.
            var yGap = FixTableSpaceOffset ? TABLESPACEOFFSET : 2 * TableRowHeight * Settings.VerticalScale;
            var y = 0.0; //start from top

            var figures = new List<vdFigure>();
            // The part is drawn at local y = 0, and totalHeight returns profile plus table height.
            figures.AddRange(DrawPart(selection, y, segment.StartCH, segment.EndCH, out double totalHeight, curveLabelInfo));
            // Vertical step for this segment: drawing height, gap and label reserve.
            y += totalHeight + yGap + maxTableHeight;

            // Block name joins the road mark and chainage range, e.g. mark R1 from 0 to 500 gives
            // "R1_CH0-500".
            var curveBlock = DrawHelper.AddBlock(_document, $"{selection.Mark}_CH{segment.StartCH}-{segment.EndCH}");
            curveBlock.Entities.AddItems(figures.ToArray());

            var vdi = new vdInsert(_document);
            vdi.Block = curveBlock;

            // The insertion point moves down before the insert is placed, so even the first
            // segment sits one step below the starting point. The change is written back into the
            // shared config, so the next segment continues from here.
            config.InsertionPoint = new PointD(config.InsertionPoint.X, config.InsertionPoint.Y - y);

            vdi.InsertionPoint = config.InsertionPoint.ToGPoint();
            vdi.XProperties.Add(SpecialTag);
            curveBlock.XProperties.Add(SpecialTag);  // so we can easily delete the inset and its block, when regenerating
            _document.Model.Entities.AddItem(vdi);

            // Header width widened by the same factor the table mesh uses, so the viewport data
            // matches the drawn header column.
            var tableHeaderWidth = TableHeaderWidth(selection) * TableHeaderFactor;

            var propertyForViewportRegen = CreateViewPortProperty(selection.Mark, vdi, tableHeaderWidth, segment);

            // The same viewport data is stored twice: as an object under Markers.Vert and as its
            // string form under Markers.VertMark.
            vdi.XProperties.Add(Markers.Vert, propertyForViewportRegen);
            vdi.XProperties.Add(Markers.VertMark, propertyForViewportRegen.ToString());
        }

        /// <summary>
        /// Viewport data comes from the placed insert's bounding box. The centre is the box
        /// midpoint, the height is split equally above and below it, and the segment's chainages,
        /// scale and header width are added.
        /// </summary>
        private VertViewPortInformation CreateViewPortProperty(string roadMark, vdInsert vdi, double tableHeaderWidth, VerticalDetailingSegmentInfo segment)
        {
            Box vdBbox = vdi.BoundingBox; //Whole drawing bouding box
            VertViewPortInformation viewPortProperty = new VertViewPortInformation();

            viewPortProperty.RoadMark = roadMark;

            viewPortProperty.DrawingCenter = GeometryConvert.ToPointD(vdBbox.MidPoint);

            viewPortProperty.TopHeight = vdBbox.Height / 2;
            viewPortProperty.BottomHeight = vdBbox.Height / 2 ;
            viewPortProperty.Width = vdBbox.Width;

            viewPortProperty.RotateDir = PointD.Empty;
            viewPortProperty.StartCH = segment.StartCH;
            viewPortProperty.EndCH = segment.EndCH;
            viewPortProperty.TableHeaderWidth = tableHeaderWidth;
            viewPortProperty.Scale = segment.Scale;
            return viewPortProperty;
        }

        /// <summary>
        /// Table, profile and extra entities all share baseline y; the returned sequence keeps that
        /// order, and so does the block's entity order.
        /// </summary>
        private IEnumerable<vdFigure> DrawPart(IRoadString selection,double y, double startChainage, double endChainage, out double totalHeight, List<VertCurveLabelInfo> labelerOption)
        {
            var tableFigures = DrawTable(selection, y, startChainage, endChainage, out var tableHeight);

            var profileFigures = DrawProfile(selection, y, startChainage, endChainage, labelerOption);

            var otherFigures = DrawAdditionalEntities(selection, y, startChainage, endChainage, tableHeight);

            // The drawn height is the scaled profile span plus the summed table rows; the caption
            // and label reserve are added separately by the caller.
            totalHeight = ProfileHeight(selection) * Settings.VerticalScale + tableHeight;
            return tableFigures.Concat(profileFigures).Concat(otherFigures);
        }

        /// <summary>
        /// Stacks one row per table entry downward from y, then adds a single grid mesh around all
        /// rows; height returns the sum of the row heights.
        /// </summary>
        private IEnumerable<vdFigure> DrawTable(IRoadString road, double y, double startChainage, double endChainage, out double height)
        {
            var startY = y;

            var rowHeights = new List<double>();
            var result = new List<vdFigure>();

            foreach (var tableRenderer in RoadSettings[road].TableEntries)
            {
                // Each entry draws at the current top of its row, using the unscaled header width
                // and row height.
                var geom = new vdEntities(tableRenderer.Draw(startY, TableHeaderWidth(road), TableRowHeight, startChainage, endChainage).ToArray());
                // A row is at least one scaled row tall but grows to fit whatever the entry drew
                // above startY. For example, a minimum of 5 with content reaching 7 above startY
                // gives 7.
                double rowHeight = Math.Max(TableRowHeight * Settings.VerticalScale, geom.GetBoundingBox(true, true).Top - startY);
                rowHeights.Add(rowHeight);
                var matrix = new Matrix();
                matrix.IdentityMatrix();
                matrix.TranslateMatrix(0, -rowHeight, 0);
                foreach(var entity in geom)
                {
                    // Texts are moved by changing their insertion point directly; all other
                    // entities get the downward translation matrix. Either way, the row ends up
                    // spanning startY − rowHeight to startY.
                    if (entity is IvdTextCommon text)
                    {
                        text.InsertionPoint.y = text.InsertionPoint.y - rowHeight;
                    } else
                    {
                        entity.Transformby(matrix);
                    }
                    result.Add(entity);
                }
                // The next row starts at this row's bottom, e.g. 0 − 7 = −7.
                startY = startY - rowHeight;
            }

            var builder = new MeshBuilder();
            // Right edge of the table is the segment length times HorizontalScale, e.g. 500 m at
            // scale 2 gives 1000.
            var lastChainage = (endChainage - startChainage) * Settings.HorizontalScale;
            startY = y;
            // Row heights were recorded in entry order, so index i here matches the i-th row drawn
            // above.
            for (int i = 0; i < RoadSettings[road].TableEntries.Count; i++)
            {
                var nextY = startY - rowHeights[i];

                //spaces between
                var point1 = new Point3D(0, startY, 0);
                var point2 = new Point3D(0, nextY, 0);
                // Header cell: a quad from x = 0 to the left edge at −(header width ×
                // TableHeaderFactor).
                builder.AddElement(new List<Point3D>() { point1, point2, new Point3D(-TableHeaderWidth(road) * TableHeaderFactor, nextY, 0), new Point3D(-TableHeaderWidth(road) * TableHeaderFactor, startY, 0) });
                // Data cell: a quad from x = 0 to the table's right edge, over the same row band.
                builder.AddElement(new List<Point3D>() { point1, point2, new Point3D(lastChainage, nextY, 0), new Point3D(lastChainage, startY, 0) });

                startY = nextY;
            }
            var mesh = builder.Build(_document);
            var tableRotatedLayer = LayerProvider.GetLineLayer(LineLayerEnum.Table);
            mesh.Layer = _document.Layers.FindName(tableRotatedLayer.Name);
            mesh.PenColor = new vdColor(vdColor.ColorType.ByLayer);

            result.Add(mesh);

            // Sum of the actual row heights, including any rows that grew beyond the minimum.
            height = rowHeights.Sum();

            return result;
        }

        /// <summary>
        /// Runs the fixed drawer list in order, each initialised against the same document and
        /// road, then adds carriageways and the VIP and curve labels.
        /// </summary>
        private IEnumerable<vdFigure> DrawProfile(IRoadString selection, double y, double startChainage, double endChainage, List<VertCurveLabelInfo> labelerOption)
        {
            var result = new List<vdFigure>();
            // Every drawer receives the same baseline y and chainage range; array order is the
            // order their figures are appended.
            var drawers = new RendererBase[]
                {
                    new GroundLevelIndicatorDrawer(y, false),
                    new GridDrawer(y, startChainage, endChainage),
                    new GroundLevelDrawer(y, startChainage, endChainage),
                    new VertPointDrawer(y, startChainage, endChainage, false),
                    new VertLineDrawer(y, startChainage, endChainage),
                    new VertCurveDrawer(y, startChainage, endChainage)
                };

            foreach (var drawer in drawers)
            {
                drawer.Init(_document, LayerProvider, Settings, selection);
                result.AddRange(drawer.Draw());
            }

            var carriageWays = DrawCarriageWays(selection, y, startChainage, endChainage);

            // The end chainage is rounded to three decimals here, and DrawVertTables compares
            // against this rounded value, including in its exact equality check on the last
            // vertical point.
            var vertTables = DrawVertTables(selection, y, startChainage, Math.Round(endChainage,3), labelerOption);

            return result.Concat(carriageWays).Concat(vertTables);
        }

        /// <summary>
        /// Yields the left carriageway, then the right; a side with no geometry is skipped.
        /// </summary>
        private IEnumerable<vdFigure> DrawCarriageWays(IRoadString selection, double y, double startChainage, double endChainage)
        {
            var leftCw = selection.GetLeftCWGeometry();
            if (leftCw != null)
            {
                yield return DrawCarriageWay(selection, y, startChainage, endChainage, leftCw, LineLayerEnum.CwayLHS);
            }
            var rightCw = selection.GetRightCWGeometry();
            if (rightCw != null)
            {
                yield return DrawCarriageWay(selection, y, startChainage, endChainage, rightCw, LineLayerEnum.CwayRHS);
            }
        }

        /// <summary>
        /// Converts a chainage–elevation polyline into profile coordinates. Points outside the
        /// segment are dropped, and vertices are interpolated where the line crosses the segment's
        /// start or end.
        /// </summary>
        private vdPolyline DrawCarriageWay(IRoadString selection, double y, double startChainage, double endChainage, IList<PointD> geometry, LineLayerEnum layer)
        {
            var horizontalScale = Settings.HorizontalScale;
            var verticalScale = Settings.VerticalScale;

            var layerSetting = LayerProvider.GetLineLayer(layer);
            var vdLayer = _document.Layers.FindName(layerSetting.Name);

            var result = new vdPolyline();

            // Each vertex is handled as the right end of the pair formed with the previous point;
            // the first point only seeds lastPt.
            PointD? lastPt = null;
            foreach (var pt in geometry)
            {
                if (lastPt != null)
                {
                    var leftChainage = lastPt.Value.X;
                    // Left end is clamped up to the segment start, but no clamp is applied when
                    // the segment starts at chainage 0.
                    if (startChainage != 0 && startChainage > leftChainage) leftChainage = startChainage;

                    var rightChainage = pt.X; 
                    // Right end is clamped down to the segment end, except when the segment ends
                    // at the road's full length.
                    if (endChainage != selection.Length && endChainage < rightChainage) rightChainage = endChainage;

                    // A pair wholly before the start or after the end leaves right ≤ left and adds
                    // nothing.
                    if (rightChainage > leftChainage) //To eleminate points that are outside
                    {
                        // When a pair crosses the start, a vertex is added at x = 0 at the
                        // interpolated elevation. For example, points (100, 10) and (200, 20) with
                        // start 150 give factor 0.5 and elevation 15.
                        if (leftChainage == startChainage)
                        {
                            var line = new LineD(lastPt.Value, pt);
                            var factor = (startChainage - lastPt.Value.X) / (pt.X - lastPt.Value.X);
                            var curEl = line.Interpolate(factor).Y;
                            result.AppendVertex(new Vertex(0, y + (curEl - BottomElevation(selection)) * verticalScale, 0));
                        }

                        // When the pair reaches the end, the interpolated end vertex replaces pt,
                        // so no vertex lies past the end; a pair spanning the whole segment adds
                        // both boundary vertices.
                        if (rightChainage == endChainage)
                        {
                            var line = new LineD(lastPt.Value, pt);
                            var factor = (endChainage - lastPt.Value.X) / (pt.X - lastPt.Value.X);
                            var curEl = line.Interpolate(factor).Y;

                            result.AppendVertex(new Vertex((endChainage - startChainage) * horizontalScale, y + (curEl - BottomElevation(selection)) * verticalScale, 0));
                        }
                        else
                        {
                            // Otherwise pt is kept, with x measured from the segment start: (200 −
                            // 150) × HorizontalScale for the example pair.
                            result.AppendVertex(new Vertex((pt.X - startChainage) * horizontalScale, y + (pt.Y - BottomElevation(selection)) * verticalScale, 0));
                        }
                    }
                    lastPt = pt;
                    
                }
                else
                {
                    lastPt = pt;
                }
            }

            result.Layer = vdLayer;
            result.PenColor = new vdColor(vdColor.ColorType.ByLayer);
            result.SPlineFlag = VdConstSplineFlag.SFlagNONE; //Else appears some weird artefact
            return result;
        }

        /// <summary>
        /// Adds VIP tables at the first and last vertical points when they lie exactly on the
        /// segment ends, then Pc and Pt leaders and a framed VIP table for each vertical curve in
        /// range.
        /// </summary>
        private IEnumerable<vdFigure> DrawVertTables(IRoadString selection, double y, double startChainage, double endChainage, List<VertCurveLabelInfo> labelerOption)
        {
            if (!selection.VertPoints.Any())
                yield break;

            var vipTxtLayer = LayerProvider.GetTextLayer(TextLayerEnum.VIPLabel);
            var vipTxtLyr = _document.Layers.FindName(vipTxtLayer.Name);
            var vipTxtSty = _document.TextStyles.FindName(vipTxtLayer.Name);

            var txtlayer = LayerProvider.GetTextLayer(TextLayerEnum.Label);
            var vdtTxt = _document.TextStyles.FindName(txtlayer.Name);
            var txtH = vdtTxt.Height;

            var firstEndPt = selection.VertPoints.First();
            // Exact equality is required, so a first point at another chainage gets no end table
            // in this segment.
            if (firstEndPt.Chainage == startChainage)
            {
                foreach(var figure in addSimpleVIPTable(selection, firstEndPt, 0, y + (firstEndPt.Elevation - BottomElevation(selection)) * Settings.VerticalScale + 4 * txtH, vipTxtLyr, vipTxtSty, RoadSettings[selection].ChainageFormatter, labelerOption))
                {
                    yield return figure;
                }
            }

            var lastEndPt = selection.VertPoints.Last();
            // Compared against the end chainage rounded to three decimals by the caller.
            if (lastEndPt.Chainage == endChainage)
            {
                foreach(var figure in addSimpleVIPTable(selection, lastEndPt, (endChainage - startChainage) * Settings.HorizontalScale, y + (lastEndPt.Elevation - BottomElevation(selection)) * Settings.VerticalScale + 4 * txtH, vipTxtLyr, vipTxtSty, RoadSettings[selection].ChainageFormatter, labelerOption))
                {
                    yield return figure;
                }
            }

            // Curves are handled in VertCurves order; figures are yielded lazily as the caller
            // enumerates.
            foreach (var vcv in selection.VertCurves)
            {
                // A temporary block is passed to each DrawHelper call for this curve and disposed
                // at the end of the loop body.
                using (vdBlock blk = new vdBlock())
                {
                    // Pc uses a half-open range [start, end), so a Pc exactly on a boundary is
                    // labelled only in the segment that starts there.
                    if (vcv.VPC >= startChainage && vcv.VPC < endChainage)
                    {
                        var pty = vcv.GetElevationOnCurve(vcv.VPC);
                        foreach(var figure in DrawHelper.AddCustomLeader(_document, blk, $"Pc, {RoadSettings[selection].ChainageFormatter.Format(selection.GetOffsetChainage(vcv.VPC))}",
                        (vcv.VPC - startChainage) * Settings.HorizontalScale, y + (pty - BottomElevation(selection)) * Settings.VerticalScale,
                        (vcv.VPC - startChainage) * Settings.HorizontalScale, y + (pty - BottomElevation(selection)) * Settings.VerticalScale + 3 * txtH,
                        (vcv.VPC - 5 - startChainage) * Settings.HorizontalScale, y + (pty - BottomElevation(selection)) * Settings.VerticalScale + 4 * txtH,
                        2 * Settings.VerticalScale, vipTxtLyr, vipTxtSty, VdConstHorJust.VdTextHorRight))
                        {
                            yield return figure;
                        }
                    }

                    // Pt uses (start, end], so a Pt exactly on a boundary is labelled only in the
                    // segment that ends there; its leader text is left-justified, while the Pc
                    // text is right-justified.
                    if (vcv.VPT > startChainage && vcv.VPT <= endChainage)
                    {
                        var pty = vcv.GetElevationOnCurve(vcv.VPT);
                        foreach(var figure in DrawHelper.AddCustomLeader(_document, blk, $"Pt, {RoadSettings[selection].ChainageFormatter.Format(selection.GetOffsetChainage(vcv.VPT))}",
                        (vcv.VPT - startChainage) * Settings.HorizontalScale, y + (pty - BottomElevation(selection)) * Settings.VerticalScale,
                        (vcv.VPT - startChainage) * Settings.HorizontalScale, y + (pty - BottomElevation(selection)) * Settings.VerticalScale + 3 * txtH,
                        (vcv.VPT - 5 - startChainage) * Settings.HorizontalScale, y + (pty - BottomElevation(selection)) * Settings.VerticalScale + 4 * txtH,
                        2 * Settings.VerticalScale, vipTxtLyr, vipTxtSty, VdConstHorJust.VdTextHorLeft))
                        {
                            yield return figure;
                        }
                    }

                    // The PVI range is inclusive at both ends, so a PVI on a shared boundary gets
                    // a table in both adjacent segments.
                    if (vcv.PVI2.Chainage >= startChainage && vcv.PVI2.Chainage <= endChainage)
                    {
                        var figureList = new List<vdFigure>();
                        // The table anchor sits 5 chainage units before the PVI and 8 label
                        // heights above its scaled elevation.
                        foreach(var figure in addVIPTable(selection, blk, vcv,
                            (vcv.PVI2.Chainage - 5 - startChainage) * Settings.HorizontalScale,
                            y + (vcv.PVI2.Elevation - BottomElevation(selection)) * Settings.VerticalScale + 8 * txtH,
                            vipTxtLyr, vipTxtSty, RoadSettings[selection].ChainageFormatter, labelerOption))
                        {
                            figureList.Add(figure); 
                        }

                        // The frame is sized from the texts collected for this PVI only, so it
                        // must be built after them. With no visible labels, figureList is empty
                        // and no frame is drawn.
                        if (figureList.Count > 0)
                            figureList.Add(CreateTextTable(blk, vipTxtLyr, figureList));

                        foreach (var figure in figureList)
                            yield return figure;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a closed rectangle around the given figures, padded by 5% of the widest figure
        /// horizontally and 5% of the summed heights vertically. For example, widths 10 and 8 with
        /// heights 2 and 2 give margins of 0.5 and 0.2. The list must not be empty.
        /// </summary>
        private vdFigure CreateTextTable(vdBlock blk, vdLayer layer, List<vdFigure> figureList)
        {
            var scale = 0.05;
            var maxWidth = figureList.Max(fig => fig.BoundingBox.Width);
            var maxHeight = figureList.Sum(fig => fig.BoundingBox.Height);
            var xmin = figureList.Min(fig => fig.BoundingBox.Left) - maxWidth * scale;
            var ymin = figureList.Min(fig => fig.BoundingBox.Bottom) - maxHeight * scale;
            var xmax = figureList.Max(fig => fig.BoundingBox.Right) + maxWidth * scale;
            var ymax = figureList.Max(fig => fig.BoundingBox.Top) + maxHeight * scale;
            var polyVertex = new Vertexes();
            polyVertex.Add(new gPoint(xmin, ymin));
            polyVertex.Add(new gPoint(xmax, ymin));
            polyVertex.Add(new gPoint(xmax, ymax));
            polyVertex.Add(new gPoint(xmin, ymax));

            var poly = DrawHelper.AddPolyline(_document, blk, polyVertex, layer, VdConstSplineFlag.SFlagNONE);
            poly.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return poly;
        }

        /// <summary>
        /// Text for one curve label. Values are formatted with Settings.Decimals, and a null result
        /// makes the label line be skipped.
        /// </summary>
        private String GetValues(IRoadString selection, IVertCurve vcv, IChainageFormatter formatter, VerticalCurveLabelerEnum labelerEnum)
        {
            switch (labelerEnum)
            {
                // Change in grade, final minus initial; for example, grades 2 and −1.5 give −3.5
                // before formatting.
                case VerticalCurveLabelerEnum.DeltaGrade: return (vcv.FinalGrade - vcv.InitialGrade).ToString(Settings.Decimals) + "%";
                case VerticalCurveLabelerEnum.DesignSpeed:
                    var designSpeed = selection.GetDesignSpeed(selection.GetOffsetChainage(vcv.PVI2.Chainage));
                    // With no design speed at the PVI's offset chainage, null is returned and the
                    // line is omitted.
                    return designSpeed == null ? null : designSpeed + "kph";
                case VerticalCurveLabelerEnum.GradeIn: return vcv.InitialGrade.ToString(Settings.Decimals) + "%";
                case VerticalCurveLabelerEnum.GradeOut: return vcv.FinalGrade.ToString(Settings.Decimals) + "%";
                case VerticalCurveLabelerEnum.K: return vcv.K.ToString(Settings.Decimals);
                case VerticalCurveLabelerEnum.MO: return vcv.MidOrdinate.ToString(Settings.Decimals);
                case VerticalCurveLabelerEnum.VCL: return vcv.VCL.ToString(Settings.Decimals) + "m";
                case VerticalCurveLabelerEnum.VIPCH: return formatter.Format(selection.GetOffsetChainage(vcv.PVI2.Chainage));
                case VerticalCurveLabelerEnum.VIPElev: return vcv.PVI2.Elevation.ToString(Settings.Decimals) + "m";
                case VerticalCurveLabelerEnum.VIPNo: return vcv.PVI2.Mark;
                default: return null;
            }
        }

        /// <summary>
        /// Writes one line per visible label that has a value, starting at y; hidden labels and
        /// empty values take no space.
        /// </summary>
        private IEnumerable<vdFigure> addVIPTable(IRoadString selection, vdBlock blk, IVertCurve vcv, double x, double y, vdLayer lyr, vdTextstyle txtstyle, IChainageFormatter formatter, List<VertCurveLabelInfo> labelerOption)
        {
            var offset = txtstyle.Height * 1.1;
            foreach (var labeler in labelerOption)
            {
                if (labeler.IsVisible)
                {
                    var labelerValue = GetValues(selection, vcv, formatter, labeler.LabelEnum);
                    if (!string.IsNullOrEmpty(labelerValue))
                    {
                        yield return DrawHelper.AddText(_document, blk, x, y, labeler.Description + " = " + labelerValue, lyr, txtstyle, VdConstHorJust.VdTextHorLeft, VdConstVerJust.VdTextVerTop);
                        // y grows by 1.1 text heights per written line, so later labels sit above
                        // earlier ones.
                        y += offset;
                    }
                }
            }
        }

        /// <summary>
        /// Point labels only support chainage, elevation and mark; every other label kind returns
        /// null and is skipped at the road ends.
        /// </summary>
        private String GetValues(IRoadString selection, IVertPoint vip, IChainageFormatter formatter, VerticalCurveLabelerEnum labelerEnum)
        {
            switch (labelerEnum)
            {
                case VerticalCurveLabelerEnum.VIPCH: return formatter.Format(selection.GetOffsetChainage(vip.Chainage));
                case VerticalCurveLabelerEnum.VIPElev: return vip.Elevation.ToString(Settings.Decimals) + "m";
                case VerticalCurveLabelerEnum.VIPNo: return vip.Mark;
                default: return null;
            }
        }

        /// <summary>
        /// Same line stacking as addVIPTable, but it owns its temporary block and has no frame; it
        /// is used for the first and last vertical points.
        /// </summary>
        private IEnumerable<vdFigure> addSimpleVIPTable(IRoadString selection, IVertPoint vip, double x, double y, vdLayer lyr, vdTextstyle txtstyle, IChainageFormatter formatter, List<VertCurveLabelInfo> labelerOption)
        {
            var offset = txtstyle.Height * 1.1;
            using (vdBlock blk = new vdBlock())
            {
                foreach (var labeler in labelerOption)
                {
                    if (labeler.IsVisible)
                    {
                        var labelerValue = GetValues(selection, vip, formatter, labeler.LabelEnum);
                        if (!string.IsNullOrEmpty(labelerValue))
                        {
                            yield return DrawHelper.AddText(_document, blk, x, y, labeler.Description + " = " + labelerValue, lyr, txtstyle, VdConstHorJust.VdTextHorLeft, VdConstVerJust.VdTextVerTop);
                            y += offset;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the datum caption beside the table and the scale caption one row below the table's
        /// bottom.
        /// </summary>
        private IEnumerable<vdFigure> DrawAdditionalEntities(IRoadString selection, double y, double startChainage, double endChainage, double tableHeight)
        {
            var labellayer = LayerProvider.GetTextLayer(TextLayerEnum.TableText);
            var labellyr = _document.Layers.FindName(labellayer.Name);
            var labelstyle = _document.TextStyles.FindName(labellayer.Name);

            var sctxtlayer = LayerProvider.GetTextLayer(TextLayerEnum.ScaleTxt);
            var scalelyr = _document.Layers.FindName(sctxtlayer.Name);
            var scalestyle = _document.TextStyles.FindName(sctxtlayer.Name);

            using (vdBlock blk = new vdBlock())
            {
                // Datum text sits left of the header column, at 1.1 times the header width, and
                // half a scaled row above the baseline.
                yield return DrawHelper.AddText(_document, blk, -(TableHeaderWidth(selection) * 1.1), y + TableRowHeight * 0.5 * Settings.VerticalScale,
                    "Datum R.L " + BottomElevation(selection).ToString(Settings.Decimals) + "m", labellyr, labelstyle, VdConstHorJust.VdTextHorLeft, VdConstVerJust.VdTextVerCen);
            }

            var hscale = Settings.HorizontalScale;
            var vscale = Settings.VerticalScale;
            var str = string.Empty;
            using (vdBlock blk = new vdBlock())
            {
                yield return DrawHelper.AddMText(_document, blk, str, -(TableHeaderWidth(selection) * 0.9), y - tableHeight - TableRowHeight * vscale, scalelyr, scalestyle);
                str = "(" + selection.Mark + ") " + RoadSettings[selection].ChainageFormatter.Format(selection.GetOffsetChainage(startChainage)) + " - " + RoadSettings[selection].ChainageFormatter.Format(selection.GetOffsetChainage(endChainage));
                // Caption with the road mark and the formatted offset chainages of the segment's
                // ends, placed at the segment's horizontal midpoint.
                yield return DrawHelper.AddMText(_document, blk, str, ((endChainage - startChainage) / 2) * hscale, y - tableHeight - TableRowHeight * vscale, scalelyr, scalestyle);
            }
        }

        /// <summary>
        /// Per-road drawing inputs: the table rows in top-to-bottom order and the formatter used
        /// for every chainage text on that road.
        /// </summary>
        public class RoadSpecificSettings
        {
            public List<TableEntryRenderer> TableEntries { get; }
            public IChainageFormatter ChainageFormatter { get; }

            public RoadSpecificSettings(IChainageFormatter chFormatter, List<TableEntryRenderer> tableEntries)
            {
                ChainageFormatter = chFormatter;
                TableEntries = tableEntries;
            }
        }

        /// <summary>
        /// One curve or VIP label: which value to show, its caption text and whether it is drawn.
        /// </summary>
        public class VertCurveLabelInfo
        {
            public VerticalCurveLabelerEnum LabelEnum { get; set; }

            public bool IsVisible { get; set; }
            public string Description { get; set; }

            /// <summary>
            /// Each read yields new instances, one per VerticalCurveLabelerEnum value, all visible
            /// and captioned from the enum description.
            /// </summary>
            public static IEnumerable<VertCurveLabelInfo> GetDefaults
            {
                get
                {
                    foreach (var labeler in EnumUtils.GetValues<VerticalCurveLabelerEnum>())
                    {
                        yield return new VertCurveLabelInfo
                        {
                            LabelEnum = labeler,
                            Description = EnumUtils.Description(labeler),
                            IsVisible = true
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Holds the insertion point, which the renderer moves down by each segment's full step.
        /// </summary>
        public class VerticalDetailingConfig
        {
            public VerticalDetailingConfig(PointD insertionPt)
            {
                InsertionPoint = insertionPt;
            }

            public PointD InsertionPoint { get; set; }

            /// <summary>
            /// Returns a new config at PointD.Empty on every read, so moves made during one Regen
            /// do not carry into the next.
            /// </summary>
            public static VerticalDetailingConfig Default
            {
                get
                {
                    return new VerticalDetailingConfig(PointD.Empty);
                }
            }
        }
    }
}
