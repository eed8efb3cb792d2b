/*
 * Two presenters live here: one shows a dictionary of solid 3D detailing layers in a data grid,
 * and the other draws earthwork sub-platforms into a VectorDraw document. For drawing,
 * GenerateSymbols first builds every slope symbol and sub-platform outline in a separate temporary
 * document. ExtractEntities then sorts those entities by pen colour, and CreateCustomObjects
 * merges each colour's polylines, hatches and arc objects into one custom object per layer, which
 * it adds to the target document. The temporary document is disposed once its entities have been
 * copied or merged.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.OutputBase.Presenter;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using Syncfusion.WinForms.DataGrid;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    /// <summary>
    /// Detailing-layer presenter keyed by structure layer, whose grid rows are the layer objects
    /// themselves.
    /// </summary>
    public class Solid3DLayerPresenter : DetailingLayerPresenter<StructureLayerEnum, DetailSolid3DLayer>
    {
        public Solid3DLayerPresenter(Dictionary<StructureLayerEnum, DetailSolid3DLayer> layers, SfDataGrid spread_sf) : base(layers, spread_sf) { }

        public override void Save()
        {

        }

        /// <summary>
        /// The base class loads first, then the grid is bound to the dictionary's values, giving
        /// one row per DetailSolid3DLayer; the keys are not shown in the grid.
        /// </summary>
        public override void Load(Dictionary<StructureLayerEnum, DetailSolid3DLayer> layers)
        {
            base.Load(layers);
            Spread_sf.DataSource = layers.Values;
        }
    }

    public class SubPlatformPresenter: ISubPlatformPresenter
    {
        public vdControls.vdFramedControl VdFrameControl { get; private set; }
        public VectorDraw.Professional.vdObjects.vdDocument Vddoc { get; private set; }
        /// <summary>
        /// The target document is read from the frame control's active document once, here; if the
        /// control later switches documents, this presenter keeps drawing into the old one.
        /// </summary>
        public SubPlatformPresenter(vdControls.vdFramedControl vdFramedControl)
        {
            VdFrameControl = vdFramedControl;
            Vddoc = VdFrameControl.BaseControl.ActiveDocument;
        }

        /// <summary>
        /// For callers that have a document but no frame control, so VdFrameControl stays null and
        /// only Vddoc may be relied on.
        /// </summary>
        public SubPlatformPresenter(VectorDraw.Professional.vdObjects.vdDocument activeDocument)
        {
            VdFrameControl = null;
            Vddoc = activeDocument;
        }

        /// <summary>
        /// Wraps the three colours in ColorLayer objects with fixed names, and those names become
        /// the layer names created in the temporary and target documents.
        /// </summary>
        public void Draw(DALSARIO.EW3D.EWEngine.Calc.ZoneCutFill zoneCutFill, System.Drawing.Color cutSlopeColor, System.Drawing.Color fillSlopeColor, System.Drawing.Color slopeInColor, DALSARIO.Parameters.SlopeSymbolType type, bool slopeInOwnLayer)
        {
            var _cutSlopeColor = new ColorLayer { Name = "CutHatch", Colour = cutSlopeColor };
            var _fillSlopeColor = new ColorLayer { Name = "fillHatch", Colour = fillSlopeColor };
            var _slopeInColor = new ColorLayer { Name = "SlopeIn", Colour = slopeInColor };

            Draw(zoneCutFill, _cutSlopeColor, _fillSlopeColor, _slopeInColor, type, slopeInOwnLayer);
        }

        public void Draw(DALSARIO.EW3D.EWEngine.Calc.ZoneCutFill zoneCutFill, ColorLayer cutSlopeColor, ColorLayer fillSlopeColor, ColorLayer slopeInColor, SlopeSymbolType type, bool slopeInOwnLayer)
        {
            // A null result draws nothing and creates no layers.
            if (null == zoneCutFill)
            {
                return;
            }

            // Symbols are drawn into a throwaway document first, so their many small entities can
            // be merged before anything reaches Vddoc.
            var fakeDocument = GenerateSymbols(zoneCutFill, cutSlopeColor, fillSlopeColor, slopeInColor, type, slopeInOwnLayer);
            
            // Entities are grouped by the pen colour's System.Drawing.Color, so polylines, hatches
            // and arcs of equal colour end up in the same group.
            var lines = new Dictionary<System.Drawing.Color, List<VectorDraw.Professional.vdFigures.vdPolyline>>();
            var hatches = new Dictionary<System.Drawing.Color, List<VectorDraw.Professional.vdFigures.vdPolyhatch>>();
            var arcObjects = new Dictionary<System.Drawing.Color, List<VDrawCompositeObject.ArcSingleLayerObject>>();

            ExtractEntities(fakeDocument, lines, hatches, arcObjects);

            CreateCustomObjects(lines, hatches, arcObjects);

            // Disposal comes last because CreateCustomObjects still reads the temporary document's
            // layers, which it clones when Vddoc lacks them.
            fakeDocument.Dispose();
        }

        /// <summary>
        /// The loop runs only over the colours found in lines, so hatches and arc objects are drawn
        /// just for colours that also have at least one polyline. Within a colour, the meshes for
        /// each layer are added first, then the hatches, then the arcs.
        /// </summary>
        private void CreateCustomObjects(Dictionary<System.Drawing.Color, List<VectorDraw.Professional.vdFigures.vdPolyline>> lines, 
            Dictionary<System.Drawing.Color, List<VectorDraw.Professional.vdFigures.vdPolyhatch>> hatches, 
            Dictionary<System.Drawing.Color, List<VDrawCompositeObject.ArcSingleLayerObject>> arcObjects)
        {

            foreach (var l in lines)
            {
                // Builders are created fresh for each colour, so a layer that holds two colours
                // gets two separate custom objects.
                var meshBuilderByLayer = new Dictionary<VectorDraw.Professional.vdPrimaries.vdLayer, DALSARIO.VectorDrawUtilities.CustomObjects.MeshBuilder>();
                var hatchBuilderByLayer = new Dictionary<VectorDraw.Professional.vdPrimaries.vdLayer, DALSARIO.VectorDrawUtilities.CustomObjects.PolyhatchesBuilder>();
                var arcBuilderByLayer = new Dictionary<VectorDraw.Professional.vdPrimaries.vdLayer, VDrawCompositeObject.ArchHatchObjectBuilder>();
                foreach (var pl in l.Value)
                {
                    // A polyline with no vertices is skipped and does not create a mesh builder
                    // for its layer.
                    if (pl.VertexList.Count == 0) continue;
                    if (!meshBuilderByLayer.ContainsKey(pl.Layer))
                    {
                        meshBuilderByLayer.Add(pl.Layer, new DALSARIO.VectorDrawUtilities.CustomObjects.MeshBuilder());
                    }

                    meshBuilderByLayer[pl.Layer].AddElement(pl.VertexList.Cast<VectorDraw.Geometry.Vertex>().Select(p => DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.FromVertex(p)).ToList());
                }

                if (hatches.ContainsKey(l.Key))
                {
                    foreach (var hatch in hatches[l.Key])
                    {
                        if (!hatchBuilderByLayer.ContainsKey(hatch.Layer))
                        {
                            // The hatch builder is given the mesh builder of the same layer, and
                            // the dictionary indexer throws KeyNotFoundException unless a
                            // non-empty polyline of this colour sits on that layer.
                            hatchBuilderByLayer.Add(hatch.Layer, new DALSARIO.VectorDrawUtilities.CustomObjects.PolyhatchesBuilder(meshBuilderByLayer[hatch.Layer]));
                        }
                        // Each hatch becomes a list of vertex lists, one per boundary polyline
                        // taken from all of its curve collections; the Cast throws if a curve item
                        // is not a vdPolyline.
                        hatchBuilderByLayer[hatch.Layer].AddElement(hatch.PolyCurves.Cast<VectorDraw.Professional.vdCollections.vdCurves>().SelectMany(c => c.Items).Cast<VectorDraw.Professional.vdFigures.vdPolyline>().Select(polyline => polyline.VertexList.Cast<VectorDraw.Geometry.Vertex>().Select(p => DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.FromVertex(p)).ToList()).ToList());
                    }
                }

                if (arcObjects.ContainsKey(l.Key))
                {
                    foreach (var arc in arcObjects[l.Key])
                    {
                        if (!arcBuilderByLayer.ContainsKey(arc.Layer))
                        {
                            arcBuilderByLayer.Add(arc.Layer, new VDrawCompositeObject.ArchHatchObjectBuilder());
                        }
                        arcBuilderByLayer[arc.Layer].AddElement(arc);
                    }
                }

                foreach (var kv in meshBuilderByLayer)
                {
                    // Layers are matched by name; the layer from the temporary document is cloned
                    // into Vddoc only when the name is missing, and is then fetched again by name.
                    // This way the custom object always references Vddoc's own layer object.
                    var layer = Vddoc.Layers.FindName(kv.Key.Name);
                    if (layer == null)
                    {
                        var _new = (kv.Key as VectorDraw.Professional.vdObjects.vdPrimary).Clone(Vddoc);
                        Vddoc.Layers.Add(_new);
                        layer = Vddoc.Layers.FindName(kv.Key.Name);
                    }

                    var custom = kv.Value.Build(Vddoc);
                    custom.Layer = layer;
                    Vddoc.ActiveLayOut.Entities.Add(custom);
                }

                foreach (var kv in hatchBuilderByLayer)
                {
                    var layer = Vddoc.Layers.FindName(kv.Key.Name);
                    if (layer == null)
                    {
                        var _new = (kv.Key as VectorDraw.Professional.vdObjects.vdPrimary).Clone(Vddoc);
                        Vddoc.Layers.Add(_new);
                        layer = Vddoc.Layers.FindName(kv.Key.Name);
                    }

                    var custom = kv.Value.Build(Vddoc);
                    custom.Layer = layer;
                    Vddoc.ActiveLayOut.Entities.Add(custom);
                }

                foreach (var kv in arcBuilderByLayer)
                {
                    var layer = Vddoc.Layers.FindName(kv.Key.Name);
                    if (layer == null)
                    {
                        var _new = (kv.Key as VectorDraw.Professional.vdObjects.vdPrimary).Clone(Vddoc);
                        Vddoc.Layers.Add(_new);
                        layer = Vddoc.Layers.FindName(kv.Key.Name);
                    }

                    var custom = kv.Value.Build(Vddoc);
                    custom.Layer = layer;
                    Vddoc.ActiveLayOut.Entities.Add(custom);
                }
            }
        }


        private void ExtractEntities(VectorDraw.Professional.Components.vdDocumentComponent fakeDocument, Dictionary<System.Drawing.Color, List<VectorDraw.Professional.vdFigures.vdPolyline>> lines, Dictionary<System.Drawing.Color, List<VectorDraw.Professional.vdFigures.vdPolyhatch>> hatches, Dictionary<System.Drawing.Color, List<VDrawCompositeObject.ArcSingleLayerObject>> arcObject)
        {
            // Only model-space entities of the temporary document are read.
            foreach (VectorDraw.Professional.vdPrimaries.vdFigure entity in fakeDocument.Document.Model.Entities)
            {

                // Arc objects are tested before polylines, so an entity matching both types is
                // only ever put in arcObject.
                if (entity is VDrawCompositeObject.ArcSingleLayerObject arc0)
                {
                    var color = arc0.PenColor.SystemColor;
                    if (!arcObject.ContainsKey(color)) arcObject.Add(color, new List<VDrawCompositeObject.ArcSingleLayerObject>());
                    arcObject[color].Add(arc0);
                }
                else if (entity is VectorDraw.Professional.vdFigures.vdPolyline line)
                {
                    var color = line.PenColor.SystemColor;
                    if (!lines.ContainsKey(color)) lines.Add(color, new List<VectorDraw.Professional.vdFigures.vdPolyline>());
                    lines[color].Add(line);
                }
                else if (entity is VectorDraw.Professional.vdFigures.vdPolyhatch hatch)
                {
                    var color = hatch.PenColor.SystemColor;
                    if (!hatches.ContainsKey(color)) hatches.Add(color, new List<VectorDraw.Professional.vdFigures.vdPolyhatch>());
                    hatches[color].Add(hatch);
                }
                else
                {
                    // Any other entity type is not merged; it is cloned straight into Vddoc's
                    // active layout, and so it lands before the custom objects that
                    // CreateCustomObjects adds later.
                    var newEntity = (entity as VectorDraw.Professional.vdObjects.vdPrimary).Clone(Vddoc);
                    Vddoc.ActiveLayOut.Entities.Add(newEntity);
                }
            }
        }

        /// <summary>
        /// An inward slope wins over the cut or fill condition, and every condition other than
        /// CutType counts as fill; for example, a cut-type sub-platform whose SlopeOutOrIn is In
        /// gets slopeInLayer.
        /// </summary>
        private static ColorLayer DetermineCorrectLayer(ColorLayer cutLayer, ColorLayer fillLayer, ColorLayer slopeInLayer, SubPlatform2 subplatform)
        {
            if (subplatform.SlopeOutOrIn == Direction.In)//حتی ممکنه شیب داخل باشه
                return slopeInLayer;
            else if (subplatform.PlatformCondition != PlatFormCondition.CutType)
                return fillLayer;
            else
                return cutLayer;
        }

        /// <summary>
        /// Only the first ColorLayer with a given name creates its layer, so a later ColorLayer
        /// with the same name keeps the first one's colour and visibility.
        /// </summary>
        private void AddIfNotExist(VectorDraw.Professional.Components.vdDocumentComponent fake, ColorLayer color)
        {
            if (null == fake.Document.Layers.FindName(color.Name))
            {
                var layer = fake.Document.Layers.Add(color.Name);
                layer.PenColor = new VectorDraw.Professional.vdObjects.vdColor(color.Colour);
                layer.On = color.IsVisible;
            }
        }

        //این متد ارتفاع تمامی زیرسکوها رو حساب میکنه و ارتفاع حرف شیب رو براساس بزرگترین ارتفاع تعیین میکنه
        private VectorDraw.Professional.Components.vdDocumentComponent GenerateSymbols(DALSARIO.EW3D.EWEngine.Calc.ZoneCutFill zoneCutFill, ColorLayer cutSlopeColor,
            ColorLayer fillSlopeColor, ColorLayer slopeInColor, SlopeSymbolType type, bool slopeInOwnLayer)
        {
            var slopeSymbols = new VectorDraw.Professional.Components.vdDocumentComponent();
            AddIfNotExist(slopeSymbols, cutSlopeColor);
            AddIfNotExist(slopeSymbols, fillSlopeColor);
            AddIfNotExist(slopeSymbols, slopeInColor);

            // Only SubPlatform2 keys of type Slope go into the maximum height; other sub-platforms
            // do not affect the symbol size.
            IEnumerable<ISubPlatform> cutFills = zoneCutFill.CutFillRes.SubPlatformResReal.Keys;
            var subPlatforms = cutFills.Where(subPlatform => subPlatform is SubPlatform2 && (subPlatform as SubPlatform2).SubPlatformType == SubPlatformType.Slope);
            var maxPlanValue = MaxSubPlatformHeight(subPlatforms.Cast<SubPlatform2>());

            // One generator is built from the maximum height and used for every slope, so all
            // symbols in one call share the same size.
            var slopeSymbolGen = new AutoslopeDraw.SlopeSymbolGenerator(AutoslopeDraw.SlopeSymbols.SlopeSymbol.Get(slopeSymbols.Document, type, maxPlanValue, 5000), slopeInOwnLayer);

            // Keys that are not SubPlatform2 are ignored entirely, producing neither symbols nor
            // outlines.
            foreach (var subplaftorm in zoneCutFill.CutFillRes.SubPlatformResReal.Keys)
            {
                if (subplaftorm is SubPlatform2)
                {
                    var layer = DetermineCorrectLayer(cutSlopeColor, fillSlopeColor, slopeInColor, subplaftorm as SubPlatform2);
                    // The lookup succeeds because all three ColorLayer names were added to this
                    // document above.
                    var vdLayer = slopeSymbols.Document.Layers.FindName(layer.Name);

                    if ((subplaftorm as SubPlatform2).SubPlatformType == SubPlatformType.Slope)
                        slopeSymbolGen.Generate(subplaftorm, vdLayer);
                    else
                    {
                        // Non-slope sub-platforms are drawn as a closed outline of their point
                        // list on the chosen layer, instead of as slope symbols.
                        VectorDraw.Professional.vdFigures.vdPolyline polyline = new VectorDraw.Professional.vdFigures.vdPolyline();
                        // Binding to the temporary document before setDocumentDefaults makes the
                        // defaults come from that document rather than from Vddoc.
                        polyline.SetUnRegisterDocument(slopeSymbols.Document);
                        polyline.setDocumentDefaults();
                        polyline.Layer = vdLayer;
                        polyline.VertexList.AddRange(DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(subplaftorm.PtList));
                        // The outline is closed with the close flag, unlike CreatePolyline, which
                        // repeats the first point.
                        polyline.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;

                        slopeSymbols.Document.Model.Entities.AddItem(polyline);
                        slopeSymbols.Document.Model.Entities.ChangeOrder(polyline, true);
                    }
                }
            }
            return slopeSymbols;
        }

        /// <summary>
        /// Starts at zero, so an empty sequence, or one whose values are all negative, returns 0;
        /// for example, values 3.2, 7.5 and -1 give 7.5.
        /// </summary>
        private double MaxSubPlatformHeight(IEnumerable<SubPlatform2> subPlatforms)
        {
            double max = 0;
            foreach (var subPlatform in subPlatforms)
            {
                max = Math.Max(subPlatform.MaxPlanValue(), max);
            }

            return max;
        }

        /// <summary>
        /// Forwards the polygon's point list to the overload that takes a list of points.
        /// </summary>
        private VectorDraw.Professional.vdFigures.vdPolyline CreatePolyline(DALSARIO.Geometry.PolygonD polygonD, ColorTextLayer colorTextLayer)
        {
            return CreatePolyline(polygonD.PointList, colorTextLayer);
        }

        /// <summary>
        /// Builds the polyline directly against Vddoc but does not add it to any entity collection,
        /// so the caller must add it. ptList needs at least one point, because ptList[0] is read to
        /// close the shape, which turns three corners into four vertices. The pen colour is
        /// ByLayer, so the colour seen on screen is the colour of the layer named by
        /// colorTextLayer.
        /// </summary>
        private VectorDraw.Professional.vdFigures.vdPolyline CreatePolyline(List<DALSARIO.Geometry.PointD> ptList,
            ColorTextLayer colorTextLayer)
        {
            var polyline = new VectorDraw.Professional.vdFigures.vdPolyline();
            polyline.SetUnRegisterDocument(Vddoc);
            polyline.setDocumentDefaults();
            polyline.VertexList.AddRange(DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoints(ptList));
            polyline.VertexList.Add(DALSARIO.VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(ptList[0]));//نکته مهم کلوز کردن چند ضلعی
            polyline.PenColor = new VectorDraw.Professional.vdObjects.vdColor(
                VectorDraw.Professional.vdObjects.vdColor.ColorType.ByLayer);
            polyline.Layer =
                Vddoc.Layers.FindName(colorTextLayer.Name);
            polyline.PenWidth = 10;

            //在画线段的时候可以设置线段的颜色、宽度，还有线段所在的层次，在VectorDraw中线段所在的层次是通过Layer类的实例获得的
            //VectorDraw的文档中自管理了一个Layers集合类型的属性(doc.Layers)，集合中包含了当前线段所在的位置，可以通过图元的Layer的Name直接获得Layer的实例

            return polyline;
        }
    }
}
