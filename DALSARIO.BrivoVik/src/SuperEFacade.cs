/*
 * Presents one road element in a property grid: either a straight construction line with left and
 * right crossfall rates, or a horizontal curve with superelevation and widening. The constructor
 * that ran decides which of CrossfallObj and SuperEleObj is set. The other stays null, and every
 * accessor checks that before touching the wrapped object. Edits are written straight into the
 * wrapped engine object and then reported to the project, which is reached through a weak
 * reference. Rate edits clear analysis results and superelevation intermediate data and record an
 * undo point, while widening edits only mark the project dirty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DALSARIO.RenviTra.Engine;
using DALSARIO.BrivoVik.Validation;
using DALSARIO.Utilities;

using Superelevation = DALSARIO.RenviTra.Engine.Superelevation;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// Wraps exactly one element: IsCurve tells callers which kind, and the Type string is set to
    /// "Line" or "Curve" to match.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class SuperEFacade : ValidatingObject
    {
        #region ValidatingObject Members

        [Browsable(false)]
        public override Project ProjWeakRef
        {
            // Returns null when no project was supplied or the project has been garbage collected,
            // because the facade holds it only weakly and does not keep it alive.
            get {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                return null;
            }
        }

        #endregion

        #region Constructors

        public SuperEFacade(Project proj, ICrossFallRateSpec b)
        {
            this.projRef = new WeakReference(proj);
            this.CrossfallObj = b;
            // ID is copied once at construction and has no setter, so a later change to the
            // element's Mark does not update it.
            this.ID = (b as ConstructionLine).Mark;
            this.Type = "Line";
        }

        public SuperEFacade(Project proj, ISuperElevationSpec b)
        {
            this.projRef = new WeakReference(proj);
            this.SuperEleObj = b;
            this.ID = (b as HorzCurve).Mark;
            this.Type = "Curve";
        }

        #endregion

        #region Public Properties

        [DisplayName("ID")]
        [PropertyOrder(1)]
        [Description("Unique ID")]
        public string ID { get; } = string.Empty;

        [DisplayName("Type")]
        [PropertyOrder(2)]
        public string Type { get; } = string.Empty;

        /// <summary>
        /// A curve-backed facade is recognised by a non-null SuperEleObj; a line-backed facade
        /// leaves it null.
        /// </summary>
        public bool IsCurve { get { return SuperEleObj != null; } }

        public bool ApplyCurveWidening
        {
            get
            {
                // On a line-backed facade this reads false without touching any curve.
                return this.IsCurve && (this.SuperEleObj as HorzCurve).ApplyCurveWidening;
            }
            set
            {
                if (this.IsCurve)
                {
                    (this.SuperEleObj as HorzCurve).ApplyCurveWidening = value;
                    // Widening edits mark the project dirty but, unlike the rate setters below,
                    // record no undo point and do not reset analysis results.
                    ProjWeakRef.SetDirty(true);
                }
            }
        }

        public double CurveWidening
        {
            get
            {
                if (this.IsCurve)
                {
                    return (this.SuperEleObj as HorzCurve).CurveWidening;
                }
                else
                {
                    // A line has no widening, so zero is shown.
                    return 0;
                }
            }
            set
            {
                if (this.IsCurve)
                {
                    (this.SuperEleObj as HorzCurve).CurveWidening = value;
                    (this.SuperEleObj as HorzCurve).UserDefinedCurveWidening = true;
                    // UserDefinedCurveWidening is raised on every curve-backed write, even when
                    // the new value equals the old one; toggling ApplyCurveWidening does not raise
                    // it.
                    ProjWeakRef.SetDirty(true);
                }
            }
        }

        [Category("Super-Elevation")]
        [DisplayName("Super-Elevation Rate")]
        [PropertyOrder(11)]
        [Description("Definition of the boundary.")]
        public string ProposedSuperElevationRate
        {
            get
            {
                if (this.SuperEleObj != null)
                {
                    // Shows the spec's ProposedSuperElevation as a read-only value, next to
                    // SuperelevationRate, which shows and edits SuperElevation.
                    return this.SuperEleObj.ProposedSuperElevation.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// SuperE rate override.
        /// </summary>
        [Category("Super-Elevation")]
        [DisplayName("Proposed SuperElevation Rate")]
        [PropertyOrder(12)]
        [Description("Definition of the boundary.")]
        public string SuperelevationRate
        {
            get
            {
                if (this.SuperEleObj != null)
                {
                    return this.SuperEleObj.SuperElevation.ToString();
                }
                else
                {
                    // A line-backed facade shows a fixed "0.000" here, whereas
                    // ProposedSuperElevationRate shows an empty string.
                    return "0.000";
                }
            }
            set
            {
                if (this.SuperEleObj == null)
                {
                    return;
                }
                Superelevation.SuperelevationValueType ty;
                // val starts at the default rate because the RC and NC branches never parse, yet
                // still write SuperEValue below.
                double val = RoadString.DefaultSuperERate;

                // Accepted input is the exact text "RC" or "NC", or a number in percent. Matching
                // is case-sensitive, so "rc" falls through to parsing, fails and is ignored.
                if (value == "RC")
                {
                    ty = Superelevation.SuperelevationValueType.RC;
                }
                else if (value == "NC")
                {
                    ty = Superelevation.SuperelevationValueType.NC;
                }
                else if (double.TryParse(value, out val))
                {
                    // Input is a percentage, so "6" becomes 0.06 before the range checks;
                    // MaxSuperElevationRate is a fraction and is scaled back to percent only for
                    // the message.
                    val /= 100;
                    if (val > this.SuperEleObj.MaxSuperElevationRate)
                    {
                        MessageBox.Show(Form.ActiveForm, "Superelevation rate > " + (this.SuperEleObj.MaxSuperElevationRate * 100).ToString("0.0#") + "%", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Both range failures show an error box and then throw before anything is
                        // written, so the spec keeps its previous type and value.
                        throw new ArgumentOutOfRangeException();
                    }
                    // The lower bound is the smaller of the incoming line's two crossfall rates.
                    // With 0.02 left and 0.025 right, any parsed rate below 0.02 is rejected.
                    if (val < Math.Min(this.SuperEleObj.SuperElevation.CrossFallRateIn.CrossfallRateRight, this.SuperEleObj.SuperElevation.CrossFallRateIn.CrossfallRateLeft))
                    {
                        MessageBox.Show(Form.ActiveForm, "Superelevation rate < Cross slope rate on incoming line.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        throw new ArgumentOutOfRangeException();
                    }
                    ty = Superelevation.SuperelevationValueType.Value;
                }
                else
                {
                    // Text that is not RC, NC or a number is dropped silently, with no message and
                    // no exception.
                    return;
                }
                // Writes only on a real change: a new type, or a different number while the type
                // is Value. Re-entering "RC" on an RC curve creates no undo point, and switching
                // from a value to RC or NC overwrites SuperEValue with the default rate.
                if (this.SuperEleObj.SuperElevation.Type != ty || (ty == Superelevation.SuperelevationValueType.Value && this.SuperEleObj.SuperElevation.SuperEValue != val))
                {
                    this.SuperEleObj.SuperElevation.Type = ty;
                    this.SuperEleObj.SuperElevation.SuperEValue = val;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData_SuperE();
                    ProjWeakRef.SetUndoPoint("SuperelevationRate changed", true);
                }
            }
        }

        [Category("Crossfall")]
        [DisplayName("Crossfall Rate (LHS)")]
        [PropertyOrder(1)]
        [Description("Definition of the boundary.")]
        public double CrossfallRateLeft
        {
            get
            {
                if (this.CrossfallObj != null)
                {
                    return this.CrossfallObj.CrossfallRateLeft;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // This setter applies to a line-backed facade. On a curve-backed one CrossfallObj is
                // null and the edit is ignored.
                if (this.CrossfallObj != null && this.CrossfallObj.CrossfallRateLeft != value)
                {
                    // Because of the inequality check above, re-entering the same left rate
                    // creates no undo point and leaves analysis results intact.
                    this.CrossfallObj.CrossfallRateLeft = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData_SuperE();
                    ProjWeakRef.SetUndoPoint("CrossfallRateLeft changed", true);
                }
            }
        }

        [Category("Crossfall")]
        [DisplayName("Crossfall Rate (RHS)")]
        [PropertyOrder(2)]
        [Description("Definition of the boundary.")]
        public double CrossfallRateRight
        {
            get
            {
                if (this.CrossfallObj != null)
                {
                    return this.CrossfallObj.CrossfallRateRight;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // This setter applies to a line-backed facade. On a curve-backed one CrossfallObj is
                // null and the edit is ignored.
                if (this.CrossfallObj != null && this.CrossfallObj.CrossfallRateRight != value)
                {
                    // Same rule as the left rate: an unchanged value is ignored.
                    this.CrossfallObj.CrossfallRateRight = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData_SuperE();
                    ProjWeakRef.SetUndoPoint("CrossfallRateRight changed", true);
                }
            }
        }
        #endregion

        #region Wrapped objects
        [Browsable(false)]
        public ICrossFallRateSpec CrossfallObj { get; }

        [Browsable(false)]
        public ISuperElevationSpec SuperEleObj { get; }
        #endregion

        #region Private Fields
        // Weak reference to parent project.
        WeakReference projRef;
        #endregion
    }
}
