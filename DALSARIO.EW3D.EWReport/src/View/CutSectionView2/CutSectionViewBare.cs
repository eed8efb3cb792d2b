/*
 * Turns earthwork cut sections into a VectorDraw drawing. GenCut builds one scaled selection of
 * figures per generation input and adds every figure to the model. It then spaces the selections
 * apart and tags each selection's first figure with its viewport data before it refreshes the
 * view. Geometry comes from GenVGeometries, which CutSectionViewBase<T> implements: it creates a
 * fresh SegmentList and labeler, wraps them with the section data in a DrawingContext, and runs
 * the registered drawers in order. The labeler's height generators read whatever the shared
 * SegmentList holds when they are asked.
 */
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Geometry;
using DALSARIO.OutputBase.Detailing;
using DALSARIO.Parameters;
using DALSARIO.Parameters.Detailing;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using Utils = DALSARIO.Utilities.Utils;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2
{
    /// <summary>
    /// Base view for cut-section drawings, parameterised by the text, line and solid layer enums
    /// that the drawing base class uses to place entities.
    /// </summary>
    public abstract class CutSectionViewBare :
        VDrawViewBase<TextLayerEnum, LineLayerEnum, SolidLayerEnum>
    {
        /// <summary>
        /// Section parameters kept for the derived classes, which read retaining structures, label
        /// order, OGL area and Z interval from them when they build each DrawingContext.
        /// </summary>
        protected readonly CutSectionParams Params;

        /// <summary>
        /// Number of decimals the labeler shows, taken from the ValueDisplay setting of the
        /// cut-section parameter and not from the detailing layers passed to the base class.
        /// </summary>
        private int DecimalPlaces => DetailLayers.ValueDisplay;

        /// <summary>
        /// Shared height index that the label generators below query by chainage; GenVGeometries
        /// replaces it for every section, so it holds only the section currently being drawn.
        /// </summary>
        protected SegmentList SegmentList;

        /// <summary>
        /// Display text for each label kind, seeded by the constructor from the configured label
        /// order.
        /// </summary>
        public Dictionary<CutSectionLabel, string> CutSectionLabelText { get; } =
            new Dictionary<CutSectionLabel, string>();

        /// <summary>
        /// Produces the unscaled geometry of one section; startLength is the chainage of the
        /// section's left edge, and the master-string values are handed on to the labeler.
        /// </summary>
        protected abstract List<VGeometry> GenVGeometries(List<PlatformTerrainSection> platformTerrainSections,
                                                          string sectionName, List<PointD> boundaryPts,
                                                          double startLength, PointD scale,
                                                          List<BoundaryLineInfo> boundaryCuts = null,
                                                          bool   isMasterString               = false,
                                                          double masterLeftOffset             = 0);

        /// <summary>
        /// Uses the detailing layers of the params as the cut-section parameter source.
        /// </summary>
        protected CutSectionViewBare(VDraw vDraw, CutSectionParams param) : this(vDraw, param,
                                                                                 param.DetailingLayers)
        {
        }

        /// <summary>
        /// The base class always gets its layer tables from param.DetailingLayers, while
        /// DetailLayers may come from a separate parameter object, so layers and display settings
        /// can differ.
        /// </summary>
        protected CutSectionViewBare(VDraw vDraw, CutSectionParams param,
                                     ICutSectionParameter cutSectionParameter) : base(vDraw,
            param.DetailingLayers.LineLayers, param.DetailingLayers.TextLayers, param.DetailingLayers.DetailSolidLayers)
        {
            Params = param;

            DetailLayers = cutSectionParameter;

            // Default view state; callers may change these properties after construction, before
            // GenCut runs.
            VDraw.UseBlockAsBase = true;
            DrawMode             = DrawingMode.Normal;
            DrawAllSectionBoundary = true;
            DrawCenterLine         = false;

            // A label that appears twice in the order overwrites its own entry, so each label
            // keeps one text, its enum name in upper case.
            foreach (CutSectionLabel label in param.DetailingLayers.CutSectionLabelOrder)
            {
                CutSectionLabelText[label] = Utils.EnumUtils.Name(label).ToUpper();
            }
        }

        public bool DrawAllSectionBoundary { get; set; }

        public bool DrawCenterLine { get; set; }

        /// <summary>
        /// Split level taken straight from the parameters; DrawingContext multiplies it by 1000
        /// when it exposes it to drawers.
        /// </summary>
        public double OffsetDistance => DetailLayers.SplitLevel;

        public DrawingMode DrawMode { get; set; }

        /// <summary>
        /// Not set here, so it stays null until a caller assigns it; drawers see it through
        /// DrawingContext.CenterPoints.
        /// </summary>
        public Queue<PointD> CenterPoints { get; set; }

        public ICutSectionParameter DetailLayers { get; }

        /// <summary>
        /// Draws all sections side by side and replaces any previous drawing, except on an empty
        /// input, which returns before anything is cleared and leaves the old drawing in place.
        /// </summary>
        public void GenCut(IEnumerable<CutSectionPresenter.CutViewGenerationInput> infos)
        {
            // Materialises the sequence once so that the emptiness check and the later passes do
            // not enumerate it again.
            var cutSectionGenerationInformations = infos as CutSectionPresenter.CutViewGenerationInput[] ?? infos.ToArray();
            if (!cutSectionGenerationInformations.Any())
            {
                return;
            }

            VDraw.ClearAll(false);
            VDraw.Doc.GlobalRenderProperties.StrechText = false;

            // Generate
            var selections = new Dictionary<CutSectionPresenter.CutViewGenerationInput, vdSelection>();
            // All generation runs before any figure is added to the model, so a failure in one
            // section leaves the model cleared but empty.
            var cutArray   = cutSectionGenerationInformations as CutSectionPresenter.CutViewGenerationInput[] ?? cutSectionGenerationInformations.ToArray();
            foreach (CutSectionPresenter.CutViewGenerationInput information in cutArray)
            {
                vdSelection selection = GenScaledGeometries(information);
                // Dictionary.Add throws on a key that is already present, so two inputs that
                // compare equal stop the whole generation.
                selections.Add(information, selection);
            }

            // Add
            foreach (var selection in selections.Values)
            {
                foreach (vdFigure curve in selection)
                {
                    VDraw.Doc.Model.Entities.Add(curve);
                }
            }

            // The spacing follows the largest vertical scale; for example, Y scales of 1 and 2
            // with an Offset of 50 give a spacing of 100 between selections.
            double maximumScale = cutArray.Max(info => info.Scale.Y);
            double offset       = maximumScale * (Offset);
            ArrangeSelections(selections,
                              offset,
                              pair => pair.Value,
                              pair =>
                              {
                                  // The bounding box is taken after arrangement, so the stored
                                  // midpoint reflects the selection's final position.
                                  vdSelection selection            = pair.Value;
                                  VectorDraw.Geometry.Box box      = selection.GetBoundingBox();
                                  // An empty selection gets no viewport tag, because there is no
                                  // figure to carry it.
                                  if (selection.Count > 0)
                                  {
                                      var firstFig = selection[0];
                                      var viewportInformation = new SimpleViewportInformation(
                                          GeometryConvert.ToPointD(box.MidPoint), box.Width, box.Height,
                                          pair.Key.PaperSetting, pair.Key.Mark);
                                      firstFig.XProperties.Add("CutSections", viewportInformation);
                                  }
                              });

            // Update, then zoom, then redraw, so the zoom is computed from the entities just
            // added.
            VDraw.Doc.Update();
            VDraw.Doc.ZoomExtents();
            VDraw.Doc.Redraw(true);
        }

        /// <summary>
        /// Builds one section in drawing units by generating geometry and scaling it with the
        /// input's X and Y scale, then copying the figures into a selection that the caller can
        /// move as one group.
        /// </summary>
        private vdSelection GenScaledGeometries(CutSectionPresenter.CutViewGenerationInput info)
        {
            List<PlatformTerrainSection> platformTerrainSections = info.Sections;
            string           sectionName            = info.Mark;
            List<PointD>     boundaryPts            = info.BoundaryPoints;
            double           startLength            = info.StartPosition;
            List<BoundaryLineInfo> boundaryCuts = info.BoundaryAreas;
            var                    geometries = GenVGeometries(platformTerrainSections, sectionName, boundaryPts,
                                                               startLength, info.Scale, boundaryCuts, info.IsMasterString, info.MasterLeftOffset);

            vdEntities        entities = ProperScaling(geometries, info.Scale);
            vdSelection selection = new vdSelection();
            foreach (vdFigure element in entities)
            {
                selection.AddItem(element);
            }

            return selection;
        }

        /// <summary>
        /// Creates a labeler for the given scales and binds each label kind to a function that
        /// returns the values at a chainage; a label kind with no function registered here has no
        /// generator from this method.
        /// </summary>
        protected LabelPoints InitLabeler(PointD scale)
        {
            var labeler = new LabelPoints(CreateText, CreateLine)
                {HorizontalScale = scale.X, VerticalScale = scale.Y, DecimalPlace = DecimalPlaces,};

            labeler.RegisterValueGenerator(CutSectionLabel.Existing, GetTerrainHeight);
            labeler.RegisterValueGenerator(CutSectionLabel.Proposed, GetPlatformHeight);
            labeler.RegisterValueGenerator(CutSectionLabel.Distance, GetDistance);
            labeler.RegisterValueGenerator(CutSectionLabel.FillDepth, GetFillDepth);
            labeler.RegisterValueGenerator(CutSectionLabel.CutDepth, GetCutDepth);
            labeler.RegisterValueGenerator(CutSectionLabel.Ogl, GetOglHeight);
            labeler.RegisterValueGenerator(CutSectionLabel.Earthworks, GetEarthworksHeight);
            return labeler;
        }

        private VPolyline CreateLine(IEnumerable<PointD> points, LineLayerEnum layer)
        {
            return CreatePolygonWithoutHatch(points.ToList(), layer);
        }

        /// <summary>
        /// Each height getter returns every value the SegmentList reports for that surface type at
        /// x, which can be none, one or several.
        /// </summary>
        private IEnumerable<double> GetPlatformHeight(double x)
        {
            return SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Platform);
        }

        private IEnumerable<double> GetTerrainHeight(double x)
        {
            // ToArray runs the query at once, unlike the other getters, which return the result as
            // it comes.
            return SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Terrain).ToArray();
        }

        private IEnumerable<double> GetOglHeight(double x)
        {
            return SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Ogl);
        }

        private IEnumerable<double> GetEarthworksHeight(double x)
        {
            return SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Earthworks);
        }

        /// <summary>
        /// Cut depth is how far the ground lies above the design surface. The ground is OGL,
        /// falling back to terrain, and the design surface is earthworks, falling back to platform.
        /// Only the first ground value is used. Example: ground 105 with design values 100 and 108
        /// yields only 5.
        /// </summary>
        private IEnumerable<double> GetCutDepth(double x)
        {
            var baseSurface = SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Ogl)
                                         .ToArray();
            if (baseSurface.Length == 0)
            {
                baseSurface = SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Terrain)
                                         .ToArray();
            }

            if (baseSurface.Length == 0)
            {
                // Without a ground height there is nothing to measure against, so the label gets
                // no value.
                yield break;
            }

            var comparisonSurface = SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Earthworks)
                                               .ToArray();
            if (comparisonSurface.Length == 0)
            {
                comparisonSurface =
                    SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Platform).ToArray();
            }

            for (var i = 0; i < comparisonSurface.Length; i++)
            {
                double gap = baseSurface[0] - comparisonSurface[i];
                // Only a positive gap is yielded; zero or negative gaps belong to fill or to no
                // depth.
                if (Math.Sign(gap) == 1)
                {
                    yield return gap;
                }
            }
        }

        /// <summary>
        /// Mirror of GetCutDepth: it yields design minus ground where that is positive, so ground
        /// 105 with design values 100 and 108 yields only 3.
        /// </summary>
        private IEnumerable<double> GetFillDepth(double x)
        {
            var baseSurface = SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Ogl)
                                         .ToArray();
            if (baseSurface.Length == 0)
            {
                baseSurface = SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Terrain)
                                         .ToArray();
            }

            if (baseSurface.Length == 0)
            {
                yield break;
            }

            var comparisonSurface = SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Earthworks)
                                               .ToArray();

            if (comparisonSurface.Length == 0)
            {
                comparisonSurface =
                    SegmentList.Stab(x, DALSARIO.EW3D.EWReport.View.CutSectionView2.SegmentList.SegmentType.Platform).ToArray();
            }

            for (var i = 0; i < comparisonSurface.Length; i++)
            {
                double gap = comparisonSurface[i] - baseSurface[0];
                if (Math.Sign(gap) == 1)
                {
                    yield return gap;
                }
            }
        }

        /// <summary>
        /// The distance label simply shows the chainage it is asked about.
        /// </summary>
        private IEnumerable<double> GetDistance(double x)
        {
            yield return x;
        }
    }

    /// <summary>
    /// Adds a drawer pipeline on top of the bare view, where each drawer receives a context of type
    /// T that the derived class builds.
    /// </summary>
    public abstract class CutSectionViewBase<T> : CutSectionViewBare where T : DrawingContext
    {
        protected CutSectionViewBase(VDraw vDraw, CutSectionParams param) : base(vDraw, param)
        {
        }

        /// <summary>
        ///     This Just for Road
        /// </summary>
        [Obsolete("Just for Road in MiTS 1 . This is bad design")]
        protected CutSectionViewBase(VDraw vDraw, CutSectionParams param,
                                     ICutSectionParameter cutSectionParameter) : base(vDraw, param,
            cutSectionParameter)
        {
        }

        /// <summary>
        ///     Register Drawers
        /// </summary>
        protected abstract IEnumerable<ICutSectionDrawer<T>> Drawers { get; }

        /// <summary>
        /// Builds a section by running every drawer in the order that Drawers yields them,
        /// collecting their geometry into one list.
        /// </summary>
        protected override List<VGeometry> GenVGeometries(List<PlatformTerrainSection> platformTerrainSections,
                                                          string                       sectionName,
                                                          List<PointD>                 boundaryPts,
                                                          double                       startLength, PointD scale,
                                                          List<BoundaryLineInfo>       boundaryCuts = null,
                                                          bool                         isMasterString = false,
                                                          double                       masterLeftOffset = 0)
        {
            // A new SegmentList per section keeps heights from the previous section out of this
            // section's labels; the same instance goes into the context so that drawers and height
            // getters share it.
            SegmentList                          = new SegmentList();
            LabelPoints labeler = InitLabeler(scale);
            labeler.IsMasterString   = isMasterString;
            labeler.MasterLeftOffset = masterLeftOffset;

            // The start length is negated, so the context's Left is the negative chainage of the
            // section start.
            T dContext =
                GetDrawingContext(new DrawingContext(this, platformTerrainSections, sectionName, -startLength,
                                                     boundaryPts,
                                                     boundaryCuts, labeler, SegmentList, Params.RetainingStructures,
                                                     Params.CutSectionLabelOrder, Params.OglArea, scale,
                                                     Params.ZInterval));
            var      geometries = new List<VGeometry>();
            foreach (ICutSectionDrawer<T> drawer in Drawers)
            {
                // Each drawer sees the bounds of the geometry drawn by the drawers before it, and
                // can place itself relative to them.
                dContext.BoundingBox = geometries.GetRectBound();
                List<VGeometry> drawing = drawer.Draw(dContext).ToList();
                geometries.AddRange(drawing);
            }

            return geometries;
        }

        /// <summary>
        /// Lets a derived view wrap or extend the basic context with its own drawing state.
        /// </summary>
        protected abstract T GetDrawingContext(DrawingContext basicContext);
    }

    /// <summary>
    /// Per-section state passed to every drawer: the section's input data, the shared labeler and
    /// SegmentList, and settable values such as datum, bounds and areas that the drawers may read
    /// or change.
    /// </summary>
    public class DrawingContext
    {
        public RectangleD BoundingBox { get; set; }

        public double CutArea { get; set; }

        public double FillArea { get; set; }

        public double TopSoilArea { get; set; }

        public double TableBottom { get; set; }

        public string CutSectionName { get; }

        public CutSectionViewBare Canvas { get; }

        public List<PointD> BoundaryPoints { get; }

        public List<PlatformTerrainSection> PlatformTerrainSections { get; }

        public List<BoundaryLineInfo> BoundaryCuts { get; }

        public List<CutSectionLabel> CutSectionLabelOrder { get; }

        public OglArea OglArea { get; }

        public LabelPoints Labeler { get; }

        public SegmentList SegmentList { get; }

        public RetainingStructures RetainingStructures { get; }

        public double Datum { get; set; }

        public double Top { get; set; }

        public double Left { get; set; }

        public bool DrawAllSectionBoundary => Canvas.DrawAllSectionBoundary;

        public double HorizontalScale => Scale.X;

        public double VerticalScale => Scale.Y;

        public Queue<PointD> CenterPoints => Canvas.CenterPoints;

        public ICutSectionParameter DetailLayers => Canvas.DetailLayers;

        public Dictionary<TextLayerEnum, DetailTextLayer> TextLayers => Canvas.TextLayers;

        /// <summary>
        /// Converts the split level by a factor of 1000, from metres to millimetres if the
        /// parameters store metres.
        /// </summary>
        public double OffsetDistance => Canvas.OffsetDistance * 1000;

        public double ZInterval { get; }

        public bool DrawCenterLine => Canvas.DrawCenterLine;

        public DrawingMode DrawMode => Canvas.DrawMode;

        public PointD Scale { get; }

        public DrawingContext(CutSectionViewBare canvas, List<PlatformTerrainSection> platformTerrainSections,
                              string cutSectionName, double startLength, List<PointD> boundaryPts,
                              List<BoundaryLineInfo> boundaryCuts, LabelPoints labeler, SegmentList segmentList,
                              RetainingStructures retStructures, List<CutSectionLabel> labelOrder,
                              OglArea oglArea, PointD scale, double zInterval = 0)
        {
            // Settings that drawers read as properties, such as draw mode, centre line and detail
            // layers, are not copied here; they are read live from the canvas.
            Canvas = canvas;
            Scale  = scale;

            // The minimum Z is divided by 1000 and cast to int, which truncates toward zero; for
            // example 12345.6 gives 12 and then a datum of 12000, while -500 gives 0.
            var minimumZ =
                (int) (platformTerrainSections.MinimumZ() / 1000);

            Datum          = (DetailLayers.AutoDatum ? minimumZ : DetailLayers.DatumLevel) * 1000; // 1m
            // Top is the raw maximum Z, without the rounding that the datum gets.
            Top            = platformTerrainSections.MaximumZ();
            CutSectionName = cutSectionName;
            Left           = startLength;
            BoundaryPoints = boundaryPts;
            BoundaryCuts   = boundaryCuts;

            PlatformTerrainSections = platformTerrainSections;

            Labeler        = labeler;
            SegmentList    = segmentList;
            RetainingStructures = retStructures;

            // Both areas start as NaN and keep that value until a drawer sets them.
            CutArea = FillArea = double.NaN;

            CutSectionLabelOrder = labelOrder;
            OglArea              = oglArea;

            ZInterval = zInterval;
        }

        /// <summary>
        /// Builds a copy from the source's constructor inputs only. Left carries over unchanged,
        /// but Datum and Top are recomputed from the sections, and BoundingBox, the areas and
        /// TableBottom return to their initial values. Any value set on the source after
        /// construction is therefore not carried over.
        /// </summary>
        protected DrawingContext(DrawingContext source) : this(source.Canvas, source.PlatformTerrainSections,
                                                                source.CutSectionName, source.Left, source.BoundaryPoints, source.BoundaryCuts,
                                                                source.Labeler, source.SegmentList,
                                                                source.RetainingStructures, source.CutSectionLabelOrder, source.OglArea,
                                                                source.Scale, source.ZInterval)
        {
        }
    }
}
