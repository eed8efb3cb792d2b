/*
 * Checks one platform and keeps its warnings and errors current. The checks cover plane validity,
 * a vertical plane, zero-length edges, nearly collinear Z points, gradient, edge count, slope
 * heights and cut/fill ratios. The constructor subscribes to platform-collection,
 * comparison-surface and platform events, then runs both update passes once. UpdatePointsOutputs
 * clears every output before rebuilding the geometry checks, so it must run before
 * UpdatePlatformProperties whenever points change. The slope and edge checks are re-evaluated only
 * while the comparison surface is "Platform". Kernel and Modelling thresholds are read on each
 * evaluation, and OnMyPropertyChanged re-runs a check when a notification carries that check's
 * property name.
 */
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Point = System.Windows.Point;
using Platform = DALSARIO.EW3D.Data.Entities.Platform;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class PlatformVerification : VerificationEntityBase<Platform>
    {
        /// <summary>
        /// Compared against a change event's source so that notifications raised by the collection
        /// itself also trigger a re-check.
        /// </summary>
        private readonly PlatformCollection _collection;
        /// <summary>
        /// Each output field is passed by ref to UpdateOutput together with a factory, so every
        /// check keeps its own slot.
        /// </summary>
        private IVerificationOutput _slopeVerificationOutput;
        private IVerificationOutput _cutfillRatioOutput;
        private IVerificationOutput _platformEdgeCountOverLimit;
        private IVerificationOutput _validOutput;
        private IVerificationOutput _verticalOutput;
        private IVerificationOutput _platformEdge0Verification;
        private IVerificationOutput _smallAngleVerification;
        private IVerificationOutput _gradientOutOfRangeVerification;

        public Platform Platform { get; }
        private AnalysisSurfaceProvider Surfaces { get; }
        private Kernel Kernel { get; }
        private PlatformModelling Modelling { get; }

        /// <summary>
        /// The weak event managers used for the collection and surface subscriptions hold this
        /// verifier only weakly. Only the direct Platform event is detached in Dispose.
        /// </summary>
        public PlatformVerification(AnalysisSurfaceProvider surfaces, Platform platform, PlatformCollection collection,
            Kernel kernel, PlatformModelling platformModelling, IEntityDisplayFactory<Platform> displayFac) : base(platform,
            displayFac)
        {
            _collection = collection;
            Kernel = kernel;
            RaisePropertyChanged(nameof(Kernel));
            Modelling = platformModelling;
            RaisePropertyChanged(nameof(Modelling));
            Platform = platform;
            Surfaces = surfaces;
            WeakEventManager<PlatformCollection, PlatformChangedEventArgs>.AddHandler(collection,
                "PlatformPropertyChanged", OnPlatformsChanged);
            PropertyChangedEventManager.AddHandler(surfaces, OnComparisonSurfaceChanged,
                nameof(AnalysisSurfaceProvider.ComparisonSurface));
            Platform.PlatformPropertyChanged += OnPlatformPropertyChanged;
            UpdatePointsOutputs();
            UpdatePlatformProperties();
        }

        private void OnPlatformPropertyChanged(object sender, PlatformChangedEventArgs e)
        {
            UpdatePlatformProperties();
        }

        /// <summary>
        /// Does nothing unless the comparison surface is "Platform". In that case it checks slope
        /// heights (error), edge count (warning) and zero cut/fill ratios (info).
        /// </summary>
        private void UpdatePlatformProperties()
        {
            if (IsPlatformSurface)
            {
                UpdateOutput(!SlopePropertyWellDefined, ref _slopeVerificationOutput, () =>
                    new VerificationOutput(
                        $"Neither Slope Max. Height and Berm Length can be 0 for platform mark {Platform.Mark}",
                        VerificationOutput.Level.Error, null,
                        "Please open platform editor dialog box and edit the slope properties"))
                    ;
                UpdateOutput(PlatformEdgeCountOverLimit, ref _platformEdgeCountOverLimit,
                    () => new VerificationOutput(
                        $"The platform {Platform.Mark} edge count is " +
                        $" {Platform.EdgeCount}, > {Kernel.PlatformEdgeCountWarning}",
                        VerificationOutput.Level.Warning, null,
                        "Platform with too many edges can cause slowness in slope generation; do consider to simplify the platform to speed up slope generation time"));

                UpdateOutput(CutFillInfoZero, ref _cutfillRatioOutput,
                    () => new VerificationOutput("Some cutfill ratio is 0, indicating multi-tier retaining wall instead of slope. " +
                                                 $"But for computation purpose we use  {Kernel.CutFillMinRatio} ratio instead of 0",
                    VerificationOutput.Level.Info, null, "No action needed"));
            }

        }

        /// <summary>
        /// OnMyPropertyChanged calls UpdatePlatformProperties when a notification named after this
        /// property arrives. Example: with a threshold of 50, a 51-edge platform is over the limit
        /// and a 50-edge platform is not.
        /// </summary>
        [Delegator(nameof(Kernel), nameof(DALSARIO.EW3D.Data.Parameters.Kernel.PlatformEdgeCountWarning))]
        private bool PlatformEdgeCountOverLimit => Platform.EdgeCount > Kernel.PlatformEdgeCountWarning;

        /// <summary>
        /// True as soon as any edge has a zero ratio for its own slope direction. For In slopes
        /// only SlopeInRatio counts; for Out slopes either CutRatio or FillRatio counts. Edges with
        /// any other direction are ignored, and a platform with no edges gives false.
        /// </summary>
        private bool CutFillInfoZero
        {
            get
            {
                foreach (PlatformEdge platformEdge in Platform.Edges)
                {
                    switch (platformEdge.Slope.Direction)
                    {
                        case SlopeDirection.In:
                            if (platformEdge.Slope.SlopeInRatio == 0) return true;
                            break;
                        case SlopeDirection.Out:
                            if (platformEdge.Slope.CutRatio == 0
                                || platformEdge.Slope.FillRatio == 0)
                            {
                                return true;
                            }
                            break;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// False at the first edge whose height for its direction is zero. Unlike the height
        /// checks, the BermLength check applies to every edge whatever its direction. With no edges
        /// the result is true.
        /// </summary>
        private bool SlopePropertyWellDefined
        {
            get
            {
                foreach (PlatformEdge platformEdge in Platform.Edges)
                {
                    switch (platformEdge.Slope.Direction)
                    {
                        case SlopeDirection.In:
                            if (platformEdge.Slope.SlopeInMaxHeight == 0)
                            {
                                return false;
                            }
                            break;
                        case SlopeDirection.Out:
                            if (platformEdge.Slope.CutMaxHeight == 0
                                || platformEdge.Slope.FillMaxHeight == 0) return false;
                            break;
                    }
                    if (platformEdge.Slope.BermLength == 0) return false;
                }
                return true;
            }
        }

        public override void Dispose()
        {
            Platform.PlatformPropertyChanged -= OnPlatformPropertyChanged;
            base.Dispose();
        }

        /// <summary>
        /// A surface other than "Platform" removes all outputs, the geometry ones included, and
        /// skips both update passes.
        /// </summary>
        private void OnComparisonSurfaceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!IsPlatformSurface)
            {
                ClearOutputs();
                return;
            }
            UpdatePointsOutputs();
            UpdatePlatformProperties();
        }

        /// <summary>
        /// Reacts only to Points changes whose source is this platform or the whole collection.
        /// Changes to other platforms or other properties are ignored.
        /// </summary>
        private void OnPlatformsChanged(object sender, PlatformChangedEventArgs e)
        {
            if (ReferenceEquals(e.Source, Platform) || ReferenceEquals(e.Source, _collection))
            {
                if (e.PropertyName == nameof(Platform.Points))
                {
                    UpdatePointsOutputs();
                    UpdatePlatformProperties();
                }
            }
        }

        /// <summary>
        /// ClearOutputs runs first, so every check below starts from an empty output set.
        /// </summary>
        private void UpdatePointsOutputs()
        {
            ClearOutputs();
            // The plane counts as invalid when fewer than three points have a Z value, or when the
            // platform's own plane test fails, or when its 3D area is exactly zero.
            var isInvalidPlane = !IsPlaneDefined || !IsPlaneValid;
            UpdateOutput(isInvalidPlane, ref _validOutput, () => new NonplanarPlatformVerificationOutput("Platform does not form a valid plane.",
                VerificationOutput.Level.Error, "Use \"Break into Triangles\" to break platform into different platforms and maintain the coplanarity of each platform"));
            var isVertical = IsPlaneVertical;
            UpdateOutput(isVertical, ref _verticalOutput, () =>
                new VerticalPlatformVerificationOutput("Platform plane is vertical.",
                VerificationOutput.Level.Error,
                "delete and reinput the platform, or change the coordinates of the platform points via the property grids on the RHS"));
            // edgeIndex is zero-based and is shown as edgeIndex + 1. For example, a zero-length
            // first edge is reported as edge 1.
            var edgeIndex = -1;
            var hasDuplicatePoints = IsPlatformHasDuplicatePoints(out edgeIndex);
            _platformEdge0Verification = null;
            UpdateOutput(hasDuplicatePoints, ref _platformEdge0Verification,
                () => new VerificationOutput($"Platform edge {edgeIndex + 1}'s Length is 0",
                    VerificationOutput.Level.Error, null,
                    "delete and reinput the platform or remove the dummy edge"));
            // The collinearity check runs only when no edge has zero length.
            if (!hasDuplicatePoints)
            {
                UpdateOutput(SmallAngleExists, ref _smallAngleVerification, () =>
                    new VerificationOutput(
                        "The defined z points on the platform forms nearly a line, which might distort the interpolated Z values.",
                        VerificationOutput.Level.Warning, null,
                        "Redefine the z values so that they span across the whole platform and doesn't form a single line"));
            }

            GradientChangedNotification();

        }

        /// <summary>
        /// Also called from OnMyPropertyChanged when a GradientHigherThanAllowed notification
        /// arrives, so a change in the allowed percentage can refresh the warning without redoing
        /// the geometry checks.
        /// </summary>
        private void GradientChangedNotification()
        {
            UpdateOutput(GradientHigherThanAllowed, ref _gradientOutOfRangeVerification, () =>
                new VerificationOutput(
                    $"The gradient of platform {Platform.Mark} is {PlatformAngle.ToString("N2")} %, out of range",
                    VerificationOutput.Level.Warning, null,
                    $"Change the platform elevation so that the gradient is less than {Modelling.GradientPercentage} %"));
        }

        /// <summary>
        /// A null surface provider gives false.
        /// </summary>
        private bool IsPlatformSurface => Surfaces?.ComparisonSurface == "Platform";

        /// <summary>
        /// Requires at least three points whose Z is not NaN.
        /// </summary>
        private bool IsPlaneDefined => Platform.Points.Count(p => !double.IsNaN(p.Z)) > 2;


        public bool IsPlaneValid => Platform.IsValidPlane && !(Platform.Polygon3D.Area() == 0);

        /// <summary>
        /// The normal's Z is compared with exactly 0, so only a perfectly vertical plane is
        /// flagged.
        /// </summary>
        private bool IsPlaneVertical => IsPlaneValid && Platform.Polygon3D.Plane().Normal().Z == 0;

        /// <summary>
        /// Walks every edge, including the closing one. With 4 points, i = 3 joins Shape[3] back to
        /// Shape[0]. It returns the index of the first edge shorter than 1e-6. An empty shape skips
        /// the loop and returns false with index -1.
        /// </summary>
        private bool IsPlatformHasDuplicatePoints(out int edgeIndex)
        {
            for (var i = 0; i < Platform.Shape.PCount; i++)
            {
                var line = new LineD(Platform.Shape[i], Platform.Shape[(i + 1) % Platform.Shape.PCount]);
                if (line.Length < 1e-6)
                {
                    edgeIndex = i;
                    return true;
                }
            }
            edgeIndex = -1;
            return false;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(GradientHigherThanAllowed) && Platform != null)
            {
                GradientChangedNotification();
            }

            if (args.PropertyName == nameof(PlatformEdgeCountOverLimit) && Platform != null)
            {
                UpdatePlatformProperties();
            }
        }

        /// <summary>
        /// Math.Tan takes radians, so the plane angle is used as radians. Multiplying by 100 turns
        /// the slope into a percentage: a tangent of 0.05 gives 5 %.
        /// </summary>
        private double PlatformAngle =>
            Math.Tan(new Polygon3D(Platform.Points.ToList()).Plane().Angle) * 100;

        /// <summary>
        /// The conditions short-circuit left to right. PlatformAngle is therefore computed only for
        /// a valid plane with at least three Z values. Road platforms are never flagged.
        /// </summary>
        [Delegator(nameof(Modelling), nameof(PlatformModelling.GradientPercentage))]
        public bool GradientHigherThanAllowed =>
            IsPlaneValid && IsPlaneDefined && !Platform.IsRoadPlatform &&
            PlatformAngle > Modelling.GradientPercentage;

        private bool SmallAngleExists => Platform.SmallAngleExists;

    }

    /// <summary>
    /// Adds only its own type to VerificationOutput, with null passed as the base's third argument.
    /// </summary>
    internal class VerticalPlatformVerificationOutput : VerificationOutput
    {
        public VerticalPlatformVerificationOutput(string msg, Level error, string suggestion) : base(msg, error, null,
            suggestion)
        {
        }
    }

    /// <summary>
    /// Same shape as VerticalPlatformVerificationOutput, used for the invalid-plane error.
    /// </summary>
    internal class NonplanarPlatformVerificationOutput : VerificationOutput
    {
        public NonplanarPlatformVerificationOutput(string msg, Level error, string suggestion) : base(msg, error,
            null, suggestion)
        {
        }
    }
}
