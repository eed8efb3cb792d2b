/*
 * Checks a vertical alignment's points against their road string and reports four conditions.
 * These are: a first point after chainage zero, a last point short of the road length, points
 * outside zero to the length, and both start and end points defined on a closed road. Each
 * condition is a computed property. OnMyPropertyChanged matches the changed property by name,
 * builds the matching output with a display entity from the point factory, and passes the current
 * flag to the base update methods. Chainages are mostly compared after rounding to three decimals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Engine.EntityEngines;

namespace DALSARIO.Road.Engine.Verification
{
    public class VerticalPointsVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<VerticalPoint> _pointFac;
        private readonly IEntityDisplayFactory<VerticalLine> _lineFac;

        /// <summary>
        /// The checks treat the first point as the alignment start and the last point as its end.
        /// </summary>
        private IObservableList<VerticalPoint> Points { get; set; }
        private RoadStringEngine Road { get; set; }

        public VerticalPointsVerification(IObservableList<VerticalPoint> points, RoadStringEngine road, IEntityDisplayFactory<VerticalPoint> pointFac, IEntityDisplayFactory<VerticalLine> lineFac)
        {
            _pointFac = pointFac;
            _lineFac = lineFac;
            Points = points;
            RaisePropertyChanged(nameof(Points));
            Road = road;
            RaisePropertyChanged(nameof(Road));
        }

        [Delegator(nameof(Road), nameof(RoadStringEngine.Road), nameof(RoadStringEngine.HorizontalAlignment), "IsClosed")]
        [Delegator(nameof(Road), nameof(RoadStringEngine.Length))]
        [Delegator(nameof(Road), nameof(RoadStringEngine.Road), "ChainageOffset")]
        [Delegator(nameof(Points), "**items**", nameof(VerticalPoint.X))]
        private bool IsIncompleteStart
        {
            // True only with a road of positive total length, at least two points, an open
            // alignment and a first point after zero. The first X is compared unrounded, so 0.0001
            // counts as incomplete.
            get
            {
                if (Road == null) return false;
                if (Road.HorizontalAlignment.TotalLength <= 0)
                    return false;

                return Points.Skip(1).Any()
                    && (!Road.HorizontalAlignment.IsClosed && Points.First().X > 0);
            }
        }

        [Delegator(nameof(Road), nameof(RoadStringEngine.Road), nameof(RoadStringEngine.HorizontalAlignment), "IsClosed")]
        [Delegator(nameof(Road), nameof(RoadStringEngine.Length))]
        [Delegator(nameof(Road), nameof(RoadStringEngine.Road), "ChainageOffset")]
        [Delegator(nameof(Points), "**items**", nameof(VerticalPoint.X))]
        private bool IsIncompleteEnd
        {
            // Uses the same guards as the start check, but compares the last point with
            // Road.Length after rounding both. For example, 99.9996 against 100 counts as
            // complete.
            get
            {
                if (Road == null) return false;
                if (Road.HorizontalAlignment.TotalLength <= 0)
                    return false;

                return Points.Skip(1).Any()
                    && (!Road.HorizontalAlignment.IsClosed && Rounded(Points.Last().X) < Rounded(Road.Length));
            }
        }

        [Delegator(nameof(Road), nameof(RoadStringEngine.Length))]
        [Delegator(nameof(Points), "**items**", nameof(VerticalPoint.X))]
        private IEnumerable<VerticalPoint> InvalidPoints
        {
            // A lazy query that runs again on each enumeration. A negative X is caught unrounded,
            // but the upper bound is rounded, so 100.0004 on a length-100 road passes.
            get
            {
                if (Road == null)
                    return Enumerable.Empty<VerticalPoint>();
                return Points.Where(p => p.X < 0 || Rounded(p.X) > Rounded(Road.Length));
            }
        }

        [Delegator(nameof(Road), nameof(RoadStringEngine.Length))]
        [Delegator(nameof(Points), "**items**", nameof(VerticalPoint.X))]
        public bool CloseRoadDuplicatePoints
        {
            // On a closed alignment the start and end are one place, so a first point at 0 and a
            // last point at Road.Length together define it twice.
            get
            {
                if (Road == null) return false;
                if (!Road.HorizontalAlignment.IsClosed) return false;
                if (!Points.Any()) return false;
                return Rounded(Points.Last().X) == Rounded(Road.Length)
                           && Rounded(Points.First().X) == 0;
            }
        }

        [Delegator(nameof(InvalidPoints))]
        private bool HasInvalidPoints
        {
            get => InvalidPoints.Any();
        }

        /// <summary>
        /// Three decimals, with Math.Round's default round-half-to-even at midpoints.
        /// </summary>
        private static double Rounded(double input)
        {
            return Math.Round(input, 3);
        }

        /// <summary>
        /// Converts a rounded chainage into the offset chainage shown in messages; Road must be
        /// set, which the handler checks first.
        /// </summary>
        private double Offset(double input)
        {
            return Road.Road.GetOffsetChainage(Rounded(input));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Nothing is reported until a road is set, since the message code calls Offset.
            if (Road == null)
                return;

            if (args.PropertyName == nameof(CloseRoadDuplicatePoints))
            {
                // An empty point list still gets a placeholder VerticalPoint for the display
                // entity.
                VerticalPoint display = Points.FirstOrDefault() ?? new VerticalPoint();
                UpdateUniqueOutput<CloseRoadDuplicatedPointsVerification>(CloseRoadDuplicatePoints, new CloseRoadDuplicatedPointsVerification(_pointFac.Create(display)));
            }
            else if (args.PropertyName == nameof(IsIncompleteStart))
            {
                VerticalPoint display = Points.FirstOrDefault() ?? new VerticalPoint();
                // The expected values are offset forms of 0 and Road.Length, the same chainages
                // the flags compare against.
                string message = string.Format("Vertical alignment input is not complete. First point chainage = {0:0.000} - Expected {1:0.000}", Offset(display.X), Offset(0));
                UpdateUniqueOutput<StartOutput>(IsIncompleteStart, new StartOutput(message, VerificationOutput.Level.Error, _pointFac.Create(display), "You can click on me to go to vertical alignment input, then click on AutoFix to fix the first point chainage"));
            }
            else if (args.PropertyName == nameof(IsIncompleteEnd))
            {
                VerticalPoint display = Points.LastOrDefault() ?? new VerticalPoint();
                string message = string.Format("Vertical alignment input is not complete. Last point chainage = {0:0.000} - Expected {1:0.000}", Offset(display.X), Offset(Road.Length));
                UpdateUniqueOutput<EndOutput>(IsIncompleteEnd, new EndOutput(message, VerificationOutput.Level.Error, _pointFac.Create(display), "You can click on me to go to vertical alignment input, the click on the Autofix to fix the last point chainage"));
            }
            else if (args.PropertyName == nameof(HasInvalidPoints))
            {
                // Only the first invalid point is shown, though the flag covers all of them.
                UpdateOutput(HasInvalidPoints, new InvalidPointsVerification(_pointFac.Create(InvalidPoints.FirstOrDefault())));
            }
        }

        /// <summary>
        /// Fixed message and suggestion; each nested output type gives its check its own type
        /// argument for UpdateUniqueOutput.
        /// </summary>
        private class CloseRoadDuplicatedPointsVerification : VerificationOutput
        {
            public CloseRoadDuplicatedPointsVerification(IEntityDisplay display = null)
                : base("Both the start and end VIP points are defined which results in duplicated definition; you only need to define either one for closed road", VerificationOutput.Level.Error, display, "Delete either the Start or end VIP point")
            {
            }
        }

        private class InvalidPointsVerification : VerificationOutput
        {
            public InvalidPointsVerification(IEntityDisplay display = null)
                : base("Vertical alignment input has points that are not within the bounds of the string.", VerificationOutput.Level.Error,
                       display, "You can click on me to go to vertical alignment input, the click on the Autofix to fix the last point chainage")
            {
            }
        }

        /// <summary>
        /// StartOutput and EndOutput only carry the message built in the handler; they exist as
        /// separate types for UpdateUniqueOutput's type argument.
        /// </summary>
        private class StartOutput: VerificationOutput
        {
            public StartOutput(string message, VerificationOutput.Level type, IEntityDisplay display, string suggestion) : base(message, type, display, suggestion)
            {
            }
        }

        private class EndOutput: VerificationOutput
        {
            public EndOutput(string message, VerificationOutput.Level type, IEntityDisplay display, string suggestion) : base(message, type, display, suggestion)
            {
            }
        }
    }
}
