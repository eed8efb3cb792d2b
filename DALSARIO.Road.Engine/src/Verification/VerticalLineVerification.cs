/*
 * Checks that a vertical line's absolute gradient lies within the grade limits, and reports either
 * a grade error or a duplicate-points warning. LineGrade, MinGrade and MaxGrade feed
 * IsGradeInvalid. When its change is reported, OnMyPropertyChanged clears the previous output of
 * this check and adds a new one if the grade is still invalid. Two private output types carry the
 * message, the suggestion and the point to display; the grade output names the adjacent curve when
 * there is one.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Road.Engine.EntityEngines.Vertical;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.Road.Engine.Verification
{
    public class VerticalLineVerification : LineVerification<VerticalPoint, VerticalLine, VerticalCurve>
    {
        private readonly IEntityDisplayFactory<VerticalPoint> _pointFac;
        private GradeLimits Params { get; set; }

        [Delegator(nameof(Params), nameof(Params.MinGrade))]
        private double MinGrade => Params.MinGrade;

        [Delegator(nameof(Params), nameof(Params.MaxGrade))]
        private double MaxGrade => Params.MaxGrade;

        private VerticalLineEngine Engine { get; }
        public VerticalLineVerification(VerticalLine line, GradeLimits param, IEntityDisplayFactory<VerticalPoint> pointFac, VerticalLineEngine engine) :
            base(line, pointFac, VerificationOutput.Level.Error)
        {
            _pointFac = pointFac;
            Params = param;
            RaisePropertyChanged(nameof(Params));
            Engine = engine;
            RaisePropertyChanged(nameof(Engine));
        }

        /// <summary>
        /// The sign is dropped, so a grade of -0.06 is compared as 0.06; with no engine the grade
        /// is 0.
        /// </summary>
        [Delegator(nameof(Engine), nameof(Engine.Gradient))]
        private double LineGrade => Math.Abs(Engine?.Gradient ?? 0);

        /// <summary>
        /// NaN must be tested on its own, because every comparison with NaN is false and would let
        /// it pass. With limits 0.005 and 0.05, a grade of 0.06 or 0.002 is invalid.
        /// </summary>
        [Delegator(nameof(LineGrade))]
        [Delegator(nameof(MinGrade))]
        [Delegator(nameof(MaxGrade))]
        private bool IsGradeInvalid => double.IsNaN(LineGrade) || LineGrade < MinGrade || LineGrade > MaxGrade;

        private VerticalCurve CurveOut => Line.CurveOut;
        private VerticalCurve CurveIn => Line.CurveIn;

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Only the IsGradeInvalid notice drives this check, and nothing is reported without a
            // point display factory.
            if (args.PropertyName != nameof(IsGradeInvalid) || _pointFac == null) return;

            // At most one old output is removed, a duplicate-points warning before a grade error,
            // so the last run's result is cleared before the new one is added.
            if (((IVerification)this).Outputs.OfType<DuplicatePointsOutput>().Any()) RemoveOutput(((IVerification)this).Outputs.OfType<DuplicatePointsOutput>().First());
            else if (((IVerification)this).Outputs.OfType<InvalidGradeOutput>().Any()) RemoveOutput(((IVerification)this).Outputs.OfType<InvalidGradeOutput>().First());

            if (IsGradeInvalid)
            {
                // A NaN grade is reported as duplicate points rather than as a grade outside the
                // limits.
                if (double.IsNaN(LineGrade))
                {
                    // The point shown is the line's end point when both ends share the same X, and
                    // its start point otherwise.
                    VerticalPoint errPoint = Line.FromPoint.X == Line.ToPoint.X ? Line.ToPoint : Line.FromPoint;
                    AddOutput(new DuplicatePointsOutput(Line, _pointFac.Create(errPoint)), true);
                }
                else
                {
                    // For example: Must be between 0.005 and 0.05 --- current = 0.06.
                    string details = string.Format("Must be between {0} and {1} --- current = {2}", MinGrade, MaxGrade, LineGrade);

                    // The adjacent curves decide which output is built. With no curve, a plain
                    // message is shown at the end point. With only an outgoing curve, the output
                    // is labelled Initial and names that curve at the end point. Any incoming
                    // curve gives Final, naming it at the start point.
                    if (CurveOut == null && CurveIn == null) AddOutput(new InvalidGradeOutput(_pointFac.Create(Line.ToPoint), details), true);
                    else if (CurveIn == null) AddOutput(new InvalidGradeOutput("Initial", CurveOut, _pointFac.Create(Line.ToPoint), details), true);
                    else AddOutput(new InvalidGradeOutput("Final", CurveIn, _pointFac.Create(Line.FromPoint), details), true);
                }
            }
        }

        /// <summary>
        /// Grade error output. Equality covers the curve, its Initial or Final label and the
        /// details text, but not the display, so two runs with the same values compare equal.
        /// </summary>
        private class InvalidGradeOutput : ObservableObject, IVerificationOutput
        {
            private readonly IEntityDisplay _display;
            private readonly string _which; //when null the line has neither a curve in nor a curve out
            private readonly string _details;
            
            private VerticalCurve Curve { get; set; }
 
            public InvalidGradeOutput(IEntityDisplay display, string details)
            {
                this._display = display;
                _details = details;
            }
            public InvalidGradeOutput(string which, VerticalCurve curve, IEntityDisplay display, string details) : this(display, details)
            {
                _which = which;
                Curve = curve;
                RaisePropertyChanged(nameof(Curve));
            } 
            public VerificationOutput.Level Type => VerificationOutput.Level.Error;
            [Delegator(nameof(Curve), nameof(Curve.CurvePoint), nameof(Curve.CurvePoint.Mark))]
            public string Message
            {
                get
                {
                    string msg = "Grade is invalid!"; //in case when there is no curve in or out of this line default message would be triggered
                    // With a curve the text reads like: Initial grade of curve [mark] is invalid!
                    // followed by the details.
                    if (Curve != null) msg = string.Format("{0} grade of curve [{1}] is invalid!", _which, Curve.ToString());
                    return msg + " " + _details;
                }
            }

            public string Suggestion => "Either adjust the gradient limit in the parameter, or to move the VIP until this error goes away";

            public void Display()
            {
                _display.Display(null);
            }

            public override bool Equals(object obj)
            {
                var o2 = obj as InvalidGradeOutput;
                if (o2 == null) return false;
                return o2.Curve == Curve && o2._which == _which && o2._details == _details;
            }

            public override int GetHashCode()
            {
                // Nulls hash to 0, which matches Equals, since Equals treats two null fields as
                // equal.
                return (Curve?.GetHashCode() ?? 0) ^ (_details?.GetHashCode() ?? 0) ^ (_which?.GetHashCode() ?? 0);
            }
        }

        /// <summary>
        /// Reported instead of a grade error when the grade is NaN. The message and the suggestion
        /// both name the two end points by mark, so the user can delete one of them.
        /// </summary>
        private class DuplicatePointsOutput : ObservableObject, IVerificationOutput
        {
            private readonly IEntityDisplay _display;
            private VerticalLine Line { get; }

            public DuplicatePointsOutput(VerticalLine line, IEntityDisplay display)
            {
                _display = display;
                Line = line;
                RaisePropertyChanged(nameof(Line));
            }

            public VerificationOutput.Level Type => VerificationOutput.Level.Warning;

            [Delegator(nameof(Line), nameof(Line.FromPoint), nameof(Line.FromPoint.Mark))]
            [Delegator(nameof(Line), nameof(Line.ToPoint), nameof(Line.ToPoint.Mark))]
            public string Message
            {
                get
                {
                    return "Vertical alignment has duplicate points: " + Line.FromPoint.Mark + " and " + Line.ToPoint.Mark;
                }
            }

            public void Display()
            {
                _display.Display(null);
            }

            public string Suggestion => "Delete either " + Line.FromPoint.Mark + " or " + Line.ToPoint.Mark;
        }
    }
}
