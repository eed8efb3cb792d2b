/*
 * Validates the road strings and junctions of a project and reports progress through an event,
 * storing every Error-status message in a list. Verify drives the flow: a first pass checks each
 * string's horizontal alignment and, on success, pregenerates ground values and refreshes vertical
 * curve design settings. A second pass checks road width, superelevation and vertical data per
 * string. Junction marks are then checked and, when vertical analysis is requested, junction
 * elevations are compared. Verify's result is only whether the error list is empty, so errors left
 * from an earlier run still count unless Clear is called first.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using Accuracy = DALSARIO.Geometry.Epsilon;
using ProgressChangedListener = System.EventHandler<DALSARIO.BrivoVik.Validation.RoadVerification.RoadProgressEventArgs>;
using LineDList = System.Collections.Generic.IList<DALSARIO.Geometry.LineD>;
using RoadStringList = System.Collections.Generic.List<DALSARIO.RenviTra.Engine.RoadString>;
using IL= DALSARIO.RenviTra.Engine;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using GUI = DALSARIO.BrivoVik.Validation.RoadVerification.StatusEnum;
#endregion

namespace DALSARIO.BrivoVik.Validation
{
    /// <summary>
    /// The main validation component of an instance of the Project.
    /// </summary>
    public class RoadVerification
    {
        /// <summary>
        /// Add a verification error to the global store.
        /// </summary>
        public void AddError(string msg)
        {
            // This list also receives every message raised through OnValidationProgress with
            // StatusEnum.Error, so it holds both direct and event-raised errors.
            errorStor.Add(msg);
        }

        /// <summary>
        /// Project whose RoadStrings and Junctions are walked by Verify; it is set only by the
        /// constructor.
        /// </summary>
        private Project proj;
        /// <summary>
        /// Decides per string which steps run (isToBeAnalyzed) and whether vertical checks run at
        /// all; the constructor replaces this initial instance.
        /// </summary>
        private AnalysisParam argument = new AnalysisParam();
        /// <summary>
        /// Global error and verification result store.
        /// </summary>
        private List<string> errorStor = new List<string>();
        /// <summary>
        /// Used to prevent repeated calculations for <see cref="getLineSegments"/>.
        /// </summary>
        private Dictionary<string, LineDList> mapLnSgms = new Dictionary<string,LineDList>();

        /// <summary>
        /// Result of horizontal alignment verification. 
        /// </summary>
        public bool? HorizontalAlignmentPass { get; private set; }

        #region Constructor

        /// <summary>
        /// Constructor. Request validation using the given parameters in <paramref name="arg" />.
        /// </summary>
        public RoadVerification(Project project, AnalysisParam arg)
        {
            // Neither argument is checked here; a null project makes Verify throw when it reads
            // RoadStrings.
            this.proj = project;
            this.argument = arg;
        }

        #endregion

        /// <summary>
        /// Result of road width verification. 
        /// </summary>
        public bool? RoadWidthVerificationPass { get; private set; }

        /// <summary>
        /// Result of superelevation verification. 
        /// </summary>
        public bool? SuperElevationVerificationPass { get; private set; }

        /// <summary>
        /// Result of vertical alignment verification
        /// </summary>
        public bool? VerticalAlignmentPass { get; private set; }

        #region Event

        /// <summary>
        /// Carries one progress fragment; most fragments have no trailing newline, so a listener
        /// appending Status in order rebuilds lines such as "- Verifying road width...success.".
        /// </summary>
        public sealed class RoadProgressEventArgs : EventArgs
        {
            public string Status { get; set; }
            /// <summary>
            /// None marks plain progress, Warning is shown only, and Error is also copied into the
            /// error store.
            /// </summary>
            public StatusEnum StatusType { get; internal set; }
        }
        #endregion

        /// <summary>
        /// Occurs every time the verification process takes another step.
        /// </summary>
        public event ProgressChangedListener ValidationProgress;

        /// <summary>
        ///     Raises the ValidationProgress event.
        /// </summary>
        /// <param name="status">For initializing RoadProgressEventArgs.Status.</param>
        protected virtual void OnValidationProgress(string status)
        {
            // With no subscribers the message is dropped; this overload never touches the error
            // store.
            if (ValidationProgress != null)
                ValidationProgress(this, new RoadProgressEventArgs() { Status = status, StatusType = StatusEnum.None });
        }
        /// <summary>
        ///     Raises the ValidationProgress event.
        /// </summary>
        /// <param name="status">For initializing RoadProgressEventArgs.Status.</param>
        /// <param name="type">Type of message.</param>
        protected virtual void OnValidationProgress(string status, StatusEnum type)
        {
            // Only Error-status messages reach the store, so warnings (an empty string, missing
            // vertical input) never make Verify return false.
            if (GUI.Error == type)
                this.AddError(status);
            if (ValidationProgress != null)
                ValidationProgress(this, new RoadProgressEventArgs() { Status = status, StatusType = type });
        }

        /// <summary>
        /// Aliased as GUI in the using directives, which is the name the comparison in the
        /// two-argument OnValidationProgress uses.
        /// </summary>
        public enum StatusEnum
        {
            None,
            Error,
            Warning
        }

        /// <summary>
        /// Clears all error message stored.
        /// </summary>
        public void Clear()
        {
            // Only messages are cleared; the nullable pass flags and the per-string IsAnalysed
            // flags keep their values until the next Verify.
            errorStor.Clear();
        }

        /// <summary>
        /// Gets the list of verification error messages.
        /// </summary>
        public ReadOnlyCollection<string> GetErrors()
        {
            // The view wraps the live list, so errors added later appear in a collection obtained
            // earlier.
            return errorStor.AsReadOnly();
        }

        /// <summary>
        /// Verifies Horizontal Alignment, Road Width, Super-elevation, Vertical Alignment and the junctions.
        /// </summary>
        /// <returns>True if all intputs are valid; false otherwise.</returns>
        public bool Verify()
        {
            // Prepare verification result
            this.HorizontalAlignmentPass = true;
            // Pass flags start true and are only ever lowered during the run.
            this.RoadWidthVerificationPass = true;
            this.SuperElevationVerificationPass = true;
            // Null means vertical alignment was not checked; the statements that change this flag
            // later only run when AnalyseVertAlignment is true, so it stays null otherwise.
            this.VerticalAlignmentPass = this.argument.AnalyseVertAlignment ? true : default(bool?);
            // Verify input for each road string
            foreach (RoadString rs in proj.RoadStrings)
            {
                // First pass: horizontal alignment for every string, which must finish before the
                // second pass prepares widths and superelevation.
                OnValidationProgress("Analysing " + rs.Mark + "..." + Environment.NewLine);
                // Verify and check for the presence of horizontal inputs.
                if (rs.IsHorizontalInputReady)
                {
                    // A string that has horizontal input but is excluded here keeps whatever
                    // IsAnalysedHorizontalAlignment value it already had.
                    if (argument.isToBeAnalyzed(rs, AnalysisParam.AnalysisSteps.HorzAlignment))
                    {
                        OnValidationProgress("- Verifying horizontal alignment...");
                        // VerifyHzInput raises its own error messages; this branch only records
                        // the outcome in the flags.
                        if (VerifyHzInput(rs) == false)
                        {
                            rs.IsAnalysedHorizontalAlignment = false;
                            this.HorizontalAlignmentPass = false;
                        }
                        else
                        {
                            rs.IsAnalysedHorizontalAlignment = true;
                            this.OnValidationProgress("success." + Environment.NewLine);
                            this.OnValidationProgress("- Preparing road width..." + Environment.NewLine);
                            // Ground values are pregenerated only after a valid horizontal
                            // alignment, ahead of the road width checks in the second pass.
                            this.proj.PregenGroundValue(rs);
                            // ensure nothing crazy when designspeed and type has changed.
                            foreach (var v in rs.VertCurves)
                            {
                                // The design properties that apply to each vertical curve are
                                // looked up at the chainage of its PVI2.
                                var subhs = rs.GetPropertiesOnLine(v.PVI2.Chainage);
                                // When properties exist and either speed or design type differs,
                                // the curve takes both new values and K is reset to MinK, read
                                // after the new speed and type are assigned; matching curves keep
                                // their K.
                                if (subhs != null && !(subhs.UserDesignSpeed == v.DesignSpeed && subhs.Design.Equals(v.DesignType)))
                                {
                                    v.DesignSpeed = subhs.UserDesignSpeed;
                                    v.DesignType = subhs.Design;
                                    v.K = v.MinK;
                                }
                            }
                        }
                    }
                }
                else // horizontal is not ready
                    OnValidationProgress(rs.Mark + " is empty. There is no IP points." + Environment.NewLine, StatusEnum.Warning);
            }

            // Verify input for each road string
            foreach (RoadString rs in proj.RoadStrings)
            {
                // Second pass runs for every string, including those whose horizontal check failed
                // above.
                OnValidationProgress(Environment.NewLine + "Post-analysing " + rs.Mark + "..." + Environment.NewLine);
                if (rs.IsRoadWidthInputReady && argument.isToBeAnalyzed(rs, AnalysisParam.AnalysisSteps.RoadWidth))
                {
                    OnValidationProgress("- Verifying road width...");

                    StringBuilder sb;
                    // 3rd Pass: Check offset
                    if (VerifyRoadWidth(rs, out sb) == false)
                    {
                        rs.IsAnalysedRoadWidth = false;
                        // Once false, the flag stays false: the success branch only replaces a
                        // null value.
                        this.RoadWidthVerificationPass = this.RoadWidthVerificationPass & false;
                        this.OnValidationProgress("error: " + Environment.NewLine, StatusEnum.Error);
                        this.OnValidationProgress((sb == null ? null : sb.ToString()) + Environment.NewLine, StatusEnum.Error);
                        // Skips superelevation and vertical checks for this string, so a width
                        // error hides any later errors of the same string.
                        continue;
                    }
                    else
                    {
                        rs.IsAnalysedRoadWidth = true;
                        // The flag already starts true, so this keeps the current value rather
                        // than restoring a failed state.
                        this.RoadWidthVerificationPass = this.RoadWidthVerificationPass ?? true;
                        this.OnValidationProgress("success." + Environment.NewLine);
                    }
                }
                // Superelevation is prepared for every string that reaches here, before
                // IsSuperEInputReady is read, whether or not road width was analysed.
                PrepareSuperElevation(rs);
                if (rs.IsSuperEInputReady && argument.isToBeAnalyzed(rs, AnalysisParam.AnalysisSteps.SuperElevation))
                {
                    OnValidationProgress("- Verifying super-elevation...");
                    bool hasError = false;
                    // Every curve is checked, producing one error per curve whose superelevation
                    // type is Invalid rather than stopping at the first.
                    foreach(var sup in rs.HorzCurves)
                    {
                        if (sup.SuperElevation.Type== RenviTra.Engine.Superelevation.SuperelevationValueType.Invalid)
                        {
                            OnValidationProgress("" + Environment.NewLine + "error: Superelevation input missing for curve (" + sup.Mark + ")", StatusEnum.Error);
                            hasError = true;
                        }
                    }
                    if (hasError)
                    {
                        rs.IsAnalysedSuperElevation = false;
                        this.SuperElevationVerificationPass = false;
                    }
                    else
                    {
                        rs.IsAnalysedSuperElevation = true;
                        this.SuperElevationVerificationPass = this.SuperElevationVerificationPass ?? true;
                        this.OnValidationProgress("success." + Environment.NewLine);
                    }
                }

                // 5. Check for the presence of vertical inputs.
                if (rs.IsVerticalInputReady && argument.AnalyseVertAlignment)
                {
                    this.OnValidationProgress("- Verifying vertical alignment...");

                    StringBuilder sb;
                    if (!VerifyVerticalData(rs, out sb))
                    {
                        rs.IsAnalysedVerticalAlignment = false;
                        this.VerticalAlignmentPass = this.VerticalAlignmentPass & false;
                        // The builder is formatted into {0}, so all vertical problems of the
                        // string appear in one error message.
                        this.OnValidationProgress(string.Format("" + Environment.NewLine + "- Verification Error (Vert): {0}" + Environment.NewLine, sb), StatusEnum.Error);
                    }
                    else
                    {
                        rs.IsAnalysedVerticalAlignment = true;
                        this.VerticalAlignmentPass = this.VerticalAlignmentPass ?? true;
                        this.OnValidationProgress("success." + Environment.NewLine);
                    }
                }
                else if (argument.AnalyseVertAlignment)
                {
                    // Missing vertical input for a requested analysis is only a warning and leaves
                    // VerticalAlignmentPass unchanged.
                    this.OnValidationProgress("- Proceed to vertical alignment input first!" + Environment.NewLine, StatusEnum.Warning);
                }
            }

            StringBuilder verificationErrors;
            // Junction definition problems lower HorizontalAlignmentPass; there is no separate
            // junction flag.
            if (!verifyJunctions(out verificationErrors))
            {
                this.HorizontalAlignmentPass = false;
                OnValidationProgress(verificationErrors.ToString() + Environment.NewLine, StatusEnum.Error);
            }

            if (this.argument.AnalyseVertAlignment)
            {
                const string checkFormat = "0.000";
                // Elevations match when both format to the same three-decimal text: 10.0004 and
                // 9.9996 both give "10.000" and match, while 10.0004 and 10.0016 give "10.000" and
                // "10.002" and fail.
                Func<double, double, bool> predicate = (d1, d2) => d1.ToString(checkFormat) == d2.ToString(checkFormat);
                // Cast throws InvalidCastException if any junction in the project is not a
                // JunctionT.
                foreach (JunctionT j in proj.Junctions.Cast<JunctionT>())
                {
                    if (j.MinorRoad.IsVerticalInputReady && j.MajorRoad.IsVerticalInputReady)
                    {
                        // The minor road's elevation is taken at chainage 0 when the junction is
                        // at its start, otherwise at its full length, and compared with the major
                        // road at the intersection chainage.
                        double eatMinor = j.AtStartOfMinor ? j.MinorRoad.GetElevation(0.0) : j.MinorRoad.GetElevation(j.MinorRoad.Length); // minor pt is at the start of the string
                        double eatMajor = j.MajorRoad.GetElevation(j.IntersectionChainage);
                        if (!predicate(eatMinor, eatMajor))
                        {
                            this.OnValidationProgress(j.MinorRoad.Mark + " vertical point is not on the same height as " + j.MajorRoad.Mark + Environment.NewLine,
                                StatusEnum.Error);
                            this.VerticalAlignmentPass = this.VerticalAlignmentPass & false;
                        }
                    }
                }
            }
            // Warnings do not count here, but errors stored by earlier runs do.
            return this.GetErrors().Count == 0;
        }

        /// <summary>
        /// Verifies Horizontal Alignment of a road string.
        /// </summary>
        public bool VerifyHzInput(RoadString rs)
        {
            // Problems are reported as events as they are found; the return value only reflects
            // whether any were found.
            bool hasError = false;
            if (rs.HorzLines.Count > 0)
            {
                StringBuilder str = new StringBuilder();
                // Adjacent construction lines are compared in pairs, so n lines give n-1 checks; a
                // parallel pair means the shared IP does not turn the alignment.
                for (int j = 0; j < rs.HorzLines.Count - 1; j++)
                {
                    ConstructionLine src = rs.HorzLines[j], dest = rs.HorzLines[j + 1];
                    if (Accuracy.WithValue(0.0001, () => dest.ToLineD().IsLineParallel(src.ToLineD())))
                    {
                        hasError = true;
                        this.OnValidationProgress(Environment.NewLine + "[" + src.Mark + "] makes a straight line with [" + dest.Mark + "]",
                            StatusEnum.Error);
                    }
                }
            }
            // Curve checks run only when the line check found nothing, since curves built between
            // collinear lines are not checked.
            if (hasError == false && rs.HorzCurves.Count > 0) // Verify the main data which might prevent the settlement of spiral
            {
                foreach (IHorzCurve hc in rs.HorzCurves)
                {
                    // The facade combines the curve with the project to list the validation rules
                    // the curve breaks.
                    var hzFacade = new HorzCurveFacade(proj, hc);
                    var result =hzFacade.GetBrokenValidation();
                    if (result.Count > 0)
                    {
                        hasError = true;
                        //expected result:
                        //  argument 1 of C 25-01 (N1) is invalid.
                        foreach (var ue in result)
                        {
                            string msg = ue.Description;

                            // The curve and string marks are inserted before the first " is ":
                            // with curve mark "C 25-01" and string mark "N1", "argument 1 is
                            // invalid." becomes "argument 1 of C 25-01 (N1) is invalid."; a
                            // message without " is " is passed unchanged.
                            int space4 = msg.IndexOf(" is ");
                            if (space4 != -1)
                            {
                                var left = msg.Substring(0, space4);
                                var mid = " of " + hc.Mark + " ("+rs.Mark+")";
                                var right = msg.Substring(space4);
                                msg = left + mid + right;
                            }                            

                            this.OnValidationProgress(Environment.NewLine + msg,
                                StatusEnum.Error);
                        }                        
                    }
                    // A negative arc angle is reported on its own, even when the facade already
                    // listed errors for the same curve.
                    if(hc.ArcAngle < 0.0)
                    {
                        hasError = true;
                        this.OnValidationProgress(Environment.NewLine + string.Format("Calculated arc angle for {0} ({1}) is not a valid value.", hc.Mark, rs.Mark),
                                StatusEnum.Error);
                    }
                }
                //start verifying from the first hz curves
                IL.IHorzCurve prevhcurve = rs.HorzCurves[0];
                // Each curve is compared with the one before it. The end of the previous curve's
                // out tangent is located on the current curve's in-line as a ratio, and the
                // resulting distance is compared with the current in tangent. With a ratio of 0.4
                // on a 100-unit line the distance is 40, and an in tangent of 50 reports an
                // overlap.
                for (int j = 1; j < rs.HorzCurves.Count; j++)
                {
                    //if farther beyond spc of next hz
                    //then is overlapped
                    var curhcurve = rs.HorzCurves[j];
                    var prevout = prevhcurve.GetLineOut();
                    var prevoutpt = prevout.Interpolate_Abs(prevhcurve.TangentLengthOut);                    
                    var curln = curhcurve.GetLineIn();
                    double tmpRatio = 0;
                    curln.IsPointOnLine2(prevoutpt, 1e-3 , out tmpRatio);                    
                    double distToPrevoutpt = (tmpRatio * curln.Length);
                    if(distToPrevoutpt < curhcurve.TangentLengthIn)
                    {
                        hasError = true;
                        this.OnValidationProgress(Environment.NewLine + prevhcurve.Mark + " overlap with " + curhcurve.Mark ,
                                        StatusEnum.Error);
                    }
                    prevhcurve = curhcurve;
                }
                // A first in tangent longer than the distance to its IP starts before the string's
                // first IP, for example 60 against 50. This message is raised without a status, so
                // it is not added to the error store, and only the returned false records it.
                if(rs.HorzCurves.First().TangentLengthIn > rs.HorzCurves.First().IPLengthIn)
                {
                    this.OnValidationProgress(Environment.NewLine + "The first curve in tangent occurs beyond the starting IP point, "
                        + rs.HorzIPPoints.First().Mark);
                    hasError = true;
                }
                // Same test at the other end: the last out tangent must fit within the distance to
                // the last IP. This message is also raised without a status.
                if (rs.HorzCurves.Last().TangentLengthOut > rs.HorzCurves.Last().IPLengthOut)
                {
                    this.OnValidationProgress(Environment.NewLine + "The last curve out tangent occurs beyond the last IP point, "
                        + rs.HorzIPPoints.Last().Mark);
                    hasError = true;
                }

                // The self-intersection test runs only once every curve check has executed, and it
                // only adds to the result.
                if (verifySelfIntersect(rs))
                {
                    this.OnValidationProgress(Environment.NewLine + rs.Mark + " self intersects!",
                                        StatusEnum.Error);
                    hasError = true;
                }
            }
            return hasError == false;
        }

        /// <summary>
        /// Verifies the carriageway boundaries.
        /// </summary>
        /// <returns>True if input is valid; false otherwise.</returns>
        public bool VerifyRoadWidth(RoadString rs, out StringBuilder validationError)
        {
            validationError = null;
            // Without an offset collection, the result is a fixed message and no offsets are
            // examined.
            if (rs.RoadOffsets2 == null)
            {
                validationError = new StringBuilder("There is no offset created.");
                return false;
            }
            validationError = new StringBuilder();
            foreach (RoadOffsetBaseEx item in rs.RoadOffsets2.ToList())
            {
                // Offsets with a single subrow skip every check, including the chainage bounds
                // test below.
                if (item.SubrowCount > 1)
                {
                    RoadOffsetBaseEx.RoadOffsetValue prev = null;
                    foreach (RoadOffsetBaseEx.RoadOffsetValue v in item)
                    {
                        if (prev != null)
                        {
                            // Consecutive subrows must meet exactly: an end at 50 followed by a
                            // start at 60 is a discontinuity. The first problem stops the scan of
                            // that offset.
                            if (prev.ChainageEnd < v.ChainageStart)
                            {
                                validationError.Append("Discontinuity of offsets at [" + item.ID + "]");
                                break;
                            }
                            else if (
                                prev.ChainageEnd > v.ChainageStart
                                || v.ChainageEnd < v.ChainageStart
                                
                                )
                            {
                                // An end at 60 followed by a start at 50 is an overlap. So is a
                                // subrow whose end lies before its own start.
                                validationError.Append("Overlapping of offsets at [" + item.ID + "]");
                                break;
                            }
                        }
                        else
                        {
                            // A first subrow starting after 0 is not an error: it is moved to
                            // start at 0 with its end kept, and the project's analysis results and
                            // the string's road width data are reset.
                            if (v.ChainageStart > 0d)
                            {
                                item.UpdateSubrowChainage(0, 0d, item.First().ChainageEnd);
                                proj.ResetAnalysisResult();
                                rs.ResetIntermediateData_RW();
                            }
                        }
                        prev = v;
                    }
                    // A last subrow ending short of the offset's end chainage is stretched to the
                    // string length rather than to EndChainage, again resetting analysis results.
                    if (item.Last().ChainageEnd < item.EndChainage)
                    {
                        item.UpdateSubrowChainage(item.SubrowCount - 1, item.Last().ChainageStart, rs.GetLength());
                        proj.ResetAnalysisResult();
                        rs.ResetIntermediateData_RW();
                    }
                    // Bounds are tested after the adjustments above. A failure here breaks out of
                    // the outer loop, so any later offsets are not checked.
                    if (item.Any(i => i.ChainageStart < 0 || i.ChainageEnd > item.EndChainage))
                    {
                        validationError.Append("Invalid chainage input at [" + item.ID + "]");
                        break;
                    }
                }
            }
            // Any appended text means failure, whether it came from a gap, an overlap or a bounds
            // problem.
            if (validationError.Length > 0)
                return false;
            return true;
        }

        /// <summary>
        /// Pregenerates super-elevation.
        /// </summary>
        public void PrepareSuperElevation(RoadString rs)
        {
            rs.PrepareSuperElevation();
        }

        /// <summary>
        /// Verifies the vertical alignment input for a road string.
        /// </summary>
        public bool VerifyVerticalData(RoadString rs, out StringBuilder validationError)
        {
            // Problems accumulate in this builder, except for collinear lines, which return early
            // with their own builder.
            StringBuilder sb = new StringBuilder();
            double length = rs.GetLength();
            // Indexing VertPoints[0] requires at least one vertical point. Ends are compared at
            // three decimals, so a last point at 99.9996 on a 100.0004-long string counts as
            // complete.
            if (rs.VertPoints[0].Chainage > 0 || Math.Round(rs.VertPoints.Last().Chainage, 3) < Math.Round(length, 3))
                sb.AppendLine("The vertical alignment input for string, " + rs.Mark + " is not complete.");
            // Points before chainage 0 or past the rounded length are reported as out of bounds,
            // separately from incompleteness.
            if(rs.VertPoints[0].Chainage < 0 || Math.Round(rs.VertPoints.Last().Chainage, 3) > Math.Round(length, 3))
                sb.AppendLine("The vertical alignment input for string, " + rs.Mark + " contains points that are not within the bounds of the string.");
            if (rs.VertLines.Count > 0)
            {
                StringBuilder sbLines = new StringBuilder();
                // Lines are sorted by the chainage of their first point, so each pair compared is
                // neighbouring along the string.
                foreach(var currentAndNext in rs.VertLines.OrderBy(l => l.FirstPoint.Chainage).ToList().Pairwise())
                {
                    var current = currentAndNext.Item1;
                    var next = currentAndNext.Item2;
                    var src = current.ToLineD();
                    var dest = next.ToLineD();
                    if (dest.IsLineParallel(src, 0.0001))
                        sbLines.AppendLine(current.Mark + " makes a straight line with " + next.Mark);
                }
                // Returning here drops anything the bounds checks above already put into sb from
                // the returned message.
                if (sbLines.Length > 0)
                {
                    validationError = sbLines;
                    rs.vertDataVerified = false;
                    return false;
                }
            }
            // The string's maximum gradient is calculated before VMaxGradient is read on the next
            // lines.
            rs.calcVMaxGradient();
            var maxG = rs.RoadProject.DefaultMinGrade;
            // When the project's default maximum grade is NaN, the string's VMaxGradient is used
            // instead. Absolute grades must lie within the two limits: with limits 0.5 and 8,
            // grades of -9 and 0.3 fail while -4 passes.
            var minG = double.IsNaN(rs.RoadProject.DefaultMaxGrade) ? rs.VMaxGradient : rs.RoadProject.DefaultMaxGrade;
            var msg = maxG.ToString("0.00") + " and " + minG.ToString("0.00");
            if (rs.VertCurves.Count > 0)
            {                
                foreach (VertCurve v in rs.VertCurves)
                {
                    if (Math.Abs(v.InitialGrade) < maxG || Math.Abs(v.InitialGrade) > minG)
                    {
                        sb.AppendLine(v.Mark + " initial grade is invalid. The absolute value must be between " + msg);
                    }
                    if (Math.Abs(v.FinalGrade) < maxG || Math.Abs(v.FinalGrade) > minG)
                    {
                        sb.AppendLine(v.Mark + " final grade is invalid. The absolute value must be between " + msg);
                    }
                }
                // The first curve's PVI1 must sit at chainage 0 or earlier.
                if (rs.VertCurves.First().PVI1.Chainage > 0)
                {
                    sb.AppendLine("The first vertical input point does not start from the beginning of the string.");
                }
                // The last curve's PVI3 must be within 0.001 of the string length.
                if (Math.Abs(rs.VertCurves.Last().PVI3.Chainage - length) > 0.001)
                {
                    sb.AppendLine("The last vertical input point does not tally up with the length of the string.");
                }
                var dt = rs.VertCurves[0];
                // Consecutive curves overlap when the earlier curve's VPT lies past the next
                // curve's VPC.
                for (int i = 1; i < rs.VertCurves.Count; i++)
                {
                    var dt2 = rs.VertCurves[i];
                    if (dt.VPT > dt2.VPC)
                    {
                        sb.AppendLine(dt.Mark + " overlap with " + dt2.Mark);
                    }
                    dt = dt2;
                }
            }
            else
            {
                // With no vertical curves, Single() throws unless there is exactly one vertical
                // line.
                if (Math.Abs(rs.VertLines.Single().Grade) < maxG || Math.Abs(rs.VertLines.Single().Grade) > minG)
                {
                    sb.AppendLine("Vertical grade is invalid. The absolute value must be between " + msg);
                }
            }
            if (sb.Length > 0)
            {
                validationError = sb;
                // vertDataVerified on the string mirrors the result of every path through this
                // method.
                rs.vertDataVerified = false;                
                return false;
            }
            else
            {
                rs.vertDataVerified = true;                
                validationError = null;
                return true;
            }
        }

        /// <summary>
        /// Verifies the junction data.
        /// </summary>
        private bool verifyJunctions(out StringBuilder validationError)
        {
            validationError = new StringBuilder();
            // Every pair of junctions is compared once by Equals and reported by index. Each
            // junction mark is also checked against all road string marks.
            for (int i = 0; i < proj.Junctions.Count; i++)
            {
                for (int j = i + 1; j < proj.Junctions.Count; j++)
                {
                    if (proj.Junctions[i].Equals(proj.Junctions[j]))
                    {
                        validationError.Append("Similar definition for junction ");
                        validationError.Append(i.ToString());
                        validationError.Append(" and ");
                        validationError.AppendLine(j.ToString());
                    }
                }

                if (proj.RoadStrings.Any(rs => rs.Mark == proj.Junctions[i].Mark))
                {
                    validationError.Append("Mark ");
                    validationError.Append(proj.Junctions[i].Mark);
                    validationError.AppendLine(" is used for both a road string and a junction. Please use unique marks only.");
                }
            }
            // Any appended text fails the check, and the whole builder becomes one error message
            // in Verify.
            return validationError.Length > 0 ? false : true;
        }

        /// <summary>
        /// Samples both geometries into 2D points with a step argument of 1.0, splits them into
        /// segments and returns on the first crossing found. A crossing counts only when no segment
        /// endpoint lies on the other road within defaultWidth.
        /// </summary>
        public static bool AreRoadsIntersect(RoadString toCheck, IEnumerable<RoadString> rs, double defaultWidth)
        {            
            PointD intersectionPt = default(PointD);
            LineDList linesToPrep;
            JunctionManager.PrepLineSegments(toCheck.GetGeometry(false).Get2DPoints(1.0), out linesToPrep);
            foreach (RoadString other in rs)
            {
                LineDList otherLines;
                JunctionManager.PrepLineSegments(other.GetGeometry(false).Get2DPoints(1.0), out otherLines);
                foreach (var src in otherLines)
                    foreach (var dest in linesToPrep)
                    {
                        if (dest.Intersect(src, out intersectionPt))
                        {
                            // If any endpoint of the two crossing segments lies on the other road,
                            // the crossing is ignored and the search goes on.
                            if (toCheck.IsPointOnRoad(src.StartPoint, defaultWidth) == false &&
                            toCheck.IsPointOnRoad(src.EndPoint, defaultWidth) == false &&
                            other.IsPointOnRoad(dest.StartPoint, defaultWidth) == false &&
                            other.IsPointOnRoad(dest.EndPoint, defaultWidth) == false)
                            {
                                return true;
                            }
                        }
                    }
            }
            return false;
        }

        /// <summary>
        /// Returns true for the first crossing between p1-p2 and a segment of another road when
        /// neither point lies on that road and neither end of the crossed segment falls inside the
        /// line's left or right width.
        /// </summary>
        public static bool IsLineIntersectWithOtherRoad(
            PointD p1, PointD p2, IEnumerable<RoadString> rs, 
            double widthLeft, double widthRight, double defaultWidth,
            ICollection<RoadString> candidate)
        {
            // get the road strings             
            LineD originalLine = new LineD(p1, p2);
            var intersectPt = default(PointD);
            foreach (RoadString other in rs)
            {                
                LineDList otherLines;
                JunctionManager.PrepLineSegments(other.GetGeometry(false).Get2DPoints(1.0), out otherLines);
                foreach (var otherLine in otherLines)
                {
                    if (otherLine.Intersect(originalLine, out intersectPt))
                    {
                        if (other.IsPointOnRoad(p1, defaultWidth) == false && 
                            other.IsPointOnRoad(p2, defaultWidth) == false)
                        {
                            bool areOffsetsIntruding = false;
                            PointD[] ptofLines = new[] { otherLine.StartPoint, otherLine.EndPoint };

                            foreach (PointD item in ptofLines)
                            {
                                // The sign of the perpendicular distance picks the side: negative
                                // is compared with widthLeft, positive with widthRight. With
                                // widthLeft 3, a distance of -2 marks the crossing as intruding,
                                // so it does not count.
                                double perpDist = originalLine.PerpDistToLine(item);
                                if ((perpDist < 0 && Math.Abs(perpDist) < widthLeft) ||
                                    (perpDist > 0 && perpDist < widthRight)
                                    )
                                {
                                    areOffsetsIntruding = true;
                                    break;
                                }
                            }
                            if (!areOffsetsIntruding)
                                return true;
                        }
                        // Every road with a crossing that did not return true is added, once per
                        // crossing segment, so the same road can be added more than once.
                        if (candidate != null)
                            candidate.Add(other);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Is a point intersect with any of the road strings
        /// </summary>
        public static bool IsPointOnOtherRoad(PointD p1, IEnumerable<RoadString> rs, 
            double defaultWidth, out RoadString road)
        {
            // Returns the first matching road in enumeration order, even when the point lies on
            // several roads.
            foreach(RoadString r in rs)
                if (r.IsPointOnRoad(p1, defaultWidth))
                {
                    road = r;
                    return true;
                }
            road = null;
            return false;
        }

        private static bool verifySelfIntersect(RoadString rs)
        {
            // The geometry is sampled into 2D points with a step argument of 1.0, and segments
            // shorter than 0.001 are dropped so repeated points do not create zero-length lines.
            var ip = rs.GetGeometry(false).Get2DPoints(1);
            List<LineD> lines = new List<LineD>();
            PointD dummy = default(PointD);
            for (int i = 0; i < ip.Count - 1; i++)
            {
                LineD ln = new LineD(ip[i], ip[i + 1]);
                if (ln.Length < 0.001)
                    continue;
                lines.Add(ln);
            }
            
            // For a closed string the last segment, which meets the first one, is left out of the
            // comparisons.
            int off  = rs.IsClosed ? 1 : 0;

            // Each segment is compared only with segments at least two places later, skipping the
            // neighbour it shares an endpoint with. Fewer than three segments always give false.
            for (int i = 0; i < lines.Count - 2; i++)
            {
                var src = lines[i];
                for (int j = i + 2; j < lines.Count - off; j++)
                {
                    var dest = lines[j];
                    if (src.IsIntersectOnLine(dest, out dummy, 0.000001))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any segment of the first list intersects within the bounds of
        /// any segment of the second list.
        /// </summary>
        private static bool verifyIntersection(LineDList connectedLinesSrc, LineDList connectedLinesDst)
        {
            // verify intersection
            for (int i = 0; i < connectedLinesSrc.Count; i++)
            {
                LineD lineSrc = connectedLinesSrc[i];
                for (int j = 0; j < connectedLinesDst.Count; j++)
                {
                    LineD lineDest = connectedLinesDst[j];
                    if (lineSrc.IsIntersectWithinLine(lineDest))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// n points give n-1 segments, and an empty or single-point list gives an empty list.
        /// </summary>
        internal static void prepLineSegments(IList<PointD> geom, out LineDList lineSegments)
        {
            lineSegments = new List<LineD>();
            for (int i = 0; i < geom.Count - 1; i++)
            {
                lineSegments.Add(new LineD(geom[i], geom[i + 1]));
            }
        }

        /// <summary>
        /// Segments are cached by road string mark. Later geometry changes are not picked up, and
        /// strings with the same mark share one entry.
        /// </summary>
        private void getLineSegments(RoadString rs, out LineDList lineSegments)
        {
            if (mapLnSgms.ContainsKey(rs.Mark))
            {
                lineSegments = mapLnSgms[rs.Mark];
                return;
            }
            prepLineSegments(rs.GetGeometry(false).Get2DPoints(1), out lineSegments);
            mapLnSgms.Add(rs.Mark, lineSegments);
        }
    }
}
