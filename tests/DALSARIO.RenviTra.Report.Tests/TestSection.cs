using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using DALSARIO.Parameters.Road;
using DALSARIO.Parameters.Road.Drain;
using DALSARIO.Parameters.Road.Kerb;
using GradientTypes = DALSARIO.RenviTra.Engine.GradientTypes;
using DALSARIO.RenviTra.Report.CutSection;
using DALSARIO.VectorDrawUtilities.WinForm;

namespace DALSARIO.RenviTra.Report.Tests
{
    /// <summary>
    /// A 7 m crowned carriageway at 100.000 (crown 100.070), in millimetres as the road data gives
    /// it, with an optional drain reserve 4 m out on the left.
    /// </summary>
    internal class SectionRoad : IRoadString
    {
        public bool LeftDrain { get; set; }
        public bool ToeDrain { get; set; }
        public double Length => 100;
        public double GetElevation(double chainage) => 100.07;
        /// <summary>
        /// A drain reserve exists only on the left, and only when LeftDrain is set.
        /// </summary>
        public bool HasDrainReserve(bool leftSide) => leftSide && LeftDrain;
        /// <summary>
        /// The reserve point ignores chainage and side; HasDrainReserve alone gates it.
        /// </summary>
        public PointD GetDrainReservePoint(double chainage, bool leftSide) => new PointD(4, 100);
        public PointD GetPointOnAdjustedLine(double chainage) => new PointD(0, 0);

        public virtual IEnumerable<DimensionRange> GetDimensions(double chainage)
        {
            // Values are in millimetres: ±3500 is the 7 m width, and the crown stands 70 above the
            // edges.
            yield return new List<PointD> { new PointD(-3500, 100000), new PointD(0, 100070), new PointD(3500, 100000) }.ToDimRange("Carriageway");
        }

        /// <summary>
        /// Each top point maps to the point 500 mm below it.
        /// </summary>
        public Dictionary<PointD, PointD> GetCarriageWayPoints(double chainage) => new Dictionary<PointD, PointD>
        {
            { new PointD(-3500, 100000), new PointD(-3500, 99500) },
            { new PointD(0, 100070), new PointD(0, 99570) },
            { new PointD(3500, 100000), new PointD(3500, 99500) },
        };

        public Dictionary<PointD, PointD> GetShoulderPoints(double chainage, bool leftSide) => new Dictionary<PointD, PointD>();
        public Dictionary<PointD, PointD> GetVergePoints(double chainage, bool leftSide) => new Dictionary<PointD, PointD>();
        public List<PointD> GenerateTOEDrain(PointD startPt, bool leftSide)
            => ToeDrain ? new List<PointD> { startPt, startPt + new PointD(leftSide ? -600 : 600, -300) } : new List<PointD>();
    }

    /// <summary>
    /// The road's cut-section view as the program joins it: the earthworks canvas on a drawing
    /// control, the ground drawn by the earthworks drawer, then the road drawers of this part.
    /// </summary>
    internal class RoadSectionView : CutSectionViewBase<RoadDrawingContext>
    {
        private readonly IRoadString _road;
        private readonly CrossSectDetailLayers _layers;
        private readonly double _chainage;
        private readonly GradientTypes _gradient;
        /// <summary>
        /// Public so tests can read what it drew. The label and dimension drawers below take its
        /// RProfile.
        /// </summary>
        public InputBasedPlatformDrawer Platform { get; } = new InputBasedPlatformDrawer(false, new NoneDrain(), new NoneDrain(), new NoneDrain());
        public RoadDrawingContext Context { get; private set; }

#pragma warning disable CS0618 // the canvas constructor meant for the road
        /// <summary>
        /// The default chainage of 10 matches the "CH 10" mark used in Draw.
        /// </summary>
        public RoadSectionView(VDraw vDraw, IRoadString road, CrossSectDetailLayers layers, double chainage = 10, GradientTypes gradient = GradientTypes.Ratio)
            : base(vDraw, new CutSectionParams { DetailingLayers = new Detail(), ZInterval = 1000 }, layers)
#pragma warning restore CS0618
        {
            _road = road;
            _layers = layers;
            _chainage = chainage;
            _gradient = gradient;
        }

        /// <summary>
        /// Ground is drawn first. The drawers built on Platform.RProfile are listed after Platform
        /// itself.
        /// </summary>
        protected override IEnumerable<ICutSectionDrawer<RoadDrawingContext>> Drawers
        {
            get
            {
                yield return new EW3D.EWReport.View.CutSectionView2.Drawers.Normal.TerrainDrawer();
                yield return new TableDefinition();
                yield return Platform;
                yield return new InputPlatformLabelDrawer(Platform.RProfile);
                yield return new InputDimensionsDrawer(Platform.RProfile);
                yield return new InputKerbDrainDrawer();
                yield return new InputBasedLabeler();
                yield return new InputWarningMessageDrawer();
            }
        }

        /// <summary>
        /// Keeps the context so tests can inspect it after drawing.
        /// </summary>
        protected override RoadDrawingContext GetDrawingContext(DrawingContext basicContext)
            => Context = new RoadDrawingContext(basicContext, _road, _chainage, new DrainTypes(), new KerbTypes(), _layers, true, new TypicalSlope(), _gradient);

        /// <summary>
        /// Draws the section over ground given as levels every <paramref name="step"/> mm from the
        /// left edge, centred on the road; <paramref name="platform"/> adds the platform of a
        /// platform-based section.
        /// </summary>
        public void Draw(double step, double[] groundLevels, System.Action<PlatformTerrainSection> platform = null)
        {
            var section = new PlatformTerrainSection();
            // The platform is filled in before the terrain lines are added.
            platform?.Invoke(section);
            // n levels make n - 1 terrain segments, so fewer than two levels give no ground.
            for (int i = 1; i < groundLevels.Length; i++)
                section.TerrainLines.Add(new Line3D(new Point3D((i - 1) * step, 0, groundLevels[i - 1]), new Point3D(i * step, 0, groundLevels[i])));
            GenCut(new[]
            {
                new CutSectionPresenter.CutViewGenerationInput
                {
                    // The middle of the ground span: 5 levels at 1000 mm give step × 4 / 2 = 2000.
                    Mark = "CH 10", Sections = new List<PlatformTerrainSection> { section }, StartPosition = step * (groundLevels.Length - 1) / 2,
                    BoundaryPoints = new List<PointD>(), BoundaryAreas = new List<BoundaryLineInfo>(),
                },
            });
        }
    }
}
