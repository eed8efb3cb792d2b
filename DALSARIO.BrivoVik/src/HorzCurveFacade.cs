/*
 * Exposes one horizontal curve and its owning project to a property grid, holding both only
 * through weak references so the grid does not keep them alive. Each accepted edit writes to the
 * curve and then runs the same closing sequence: reset the project's analysis result, reset the
 * current road string's intermediate data, and record a named undo point. Radius and spiral-length
 * edits are checked against the tangent-length validators after the candidate value is written,
 * and are rolled back with a message box if a rule breaks. Output getters read computed values
 * from the curve and format them as text, falling back to empty text when reading throws. Update
 * decides which spiral and runoff rows are visible from the project's spiral calculation mode and
 * from whether both spiral lengths are zero.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;
using DALSARIO.Utilities;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.BrivoVik.UIEditor;
using DALSARIO.BrivoVik.Validation;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// The constructor registers four validators with the base ValidatingObject. Setters later ask
    /// it for broken rules under a name such as TangentLengthIn and show the first rule's
    /// Description.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class HorzCurveFacade : ValidatingObject, IEditableRoadSpecs, INamedEntity
    {
        #region Weak References

        private WeakReference projRef;     // 프로젝트 참조
        private WeakReference ptRef;       // 소멸 대상 참조

        /// <summary>
        /// Null when ptRef is null or its target has been collected. Members that dereference it
        /// without try/catch then throw, while those with try/catch return their fallback text or
        /// zero.
        /// </summary>
        [Browsable(false)]
        public IHorzCurve CvWeakRef => (ptRef != null && ptRef.IsAlive) ? ptRef.Target as IHorzCurve : null;// 약참조쪽 돌려준다.

        /// <summary>
        /// Follows the same null rule as CvWeakRef. Every setter below reaches CurrentRoadString
        /// and the undo stack through this property.
        /// </summary>
        [Browsable(false)]
        public override Project ProjWeakRef => (projRef != null && projRef.IsAlive) ? projRef.Target as Project : null;// 약참조쪽 돌려준다.
        #endregion

        /// <summary>
        /// Only weak references are stored, so the caller must keep proj and cv reachable elsewhere
        /// for as long as this facade is in use.
        /// </summary>
        public HorzCurveFacade(Project proj, IHorzCurve cv)
        {
            projRef = new WeakReference(proj);
            ptRef = new WeakReference(cv);

            // Two validators receive a property name and two receive their message text. Those
            // messages become brokenRules[0].Description in the setters.
            AddValidator(new DesignSpeedValidator("UserDesignSpeed"));
            AddValidator(new DesignRadiusValidator("DesignRadius"));
            AddValidator(new InvalidLengthInValidator("Tangent Length In is longer than the length of line in."));
            AddValidator(new InvalidLengthOutValidator("Tangent Length Out is longer than the length of line out."));
        }

        [Category("ID")]
        [DisplayName("Mark")]
        [PropertyOrder(1)]
        [Description("Unique identification of an IP point")]
        public string Mark
        {
            get { return CvWeakRef.Mark; }
            // The assigned value is discarded, so an edit of Mark in the grid leaves the curve's
            // mark unchanged.
            set { }
        }

        [Category("\t\tStandards")]
        [DisplayName("Max. Superelevation Rate, e")]
        [PropertyOrder(10)]
        [Description("Maximum superelevation rate (%)")]
        public string MaxSuperElevationRateT => CvWeakRef.MaxSuperElevationRate.ToString("0.0 %");

        [Category("\t\tStandards")]
        [DisplayName("Min Design Superelevation Rate")]
        [PropertyOrder(2)]
        [Description("Minimum design superelevation rate (%)")]
        public string DesignSuperRate => CvWeakRef.SuperElevation.ToString();

        [Category("\t\tStandards")]
        [DisplayName("Min Radius")]
        [PropertyOrder(4)]
        [Description("Minimum radius required")]
        public string MinRadiusT
        {
            get
            {
                try
                {
                    // Computing the minimum radius may throw, for example before standards are
                    // set. The catch turns that into placeholder text instead of an error in the
                    // grid.
                    int radius = CvWeakRef.MinRadius;
                    return radius.ToString();
                }
                catch { return "- Not Calculated -"; }
            }
        }

        [Browsable(false)]
        public int MinRadius
        {
            get
            {
                // Returns 0 when the curve's MinRadius throws, giving callers a number in every
                // case.
                try { return CvWeakRef.MinRadius; }
                catch { return 0; }
            }
        }

        [Category("Design Parameter")]
        [DisplayName("Design Radius")]
        [PropertyOrder(5)]
        [Description("Design radius")]
        [Editor(typeof(DesignRadiusUIEditor), typeof(UITypeEditor))]
        public double DesignRadius
        {
            get { return CvWeakRef.DesignRadius; }
            set
            {
                // Exact equality skips unchanged values, so re-entering the same radius records no
                // undo point.
                if (CvWeakRef.DesignRadius != value)
                {
                    // Kept so the curve can be restored when a tangent-length rule breaks. The
                    // validators read the curve's current state, which is why the value is written
                    // before they run.
                    double prevRadius = CvWeakRef.DesignRadius;
                    CvWeakRef.DesignRadius = value;
                    // TangentLengthIn is checked first. If it breaks, TangentLengthOut is not
                    // checked, and only the first broken rule is reported.
                    ReadOnlyCollection<IValidator> brokenRules = GetBrokenValidation("TangentLengthIn");
                    if (brokenRules.Count > 0)
                    {
                        MessageBox.Show(ProjWeakRef.CurrentRoadString.Mark + " - " + CvWeakRef.Mark + ": " + brokenRules[0].Description, "Invalid Radius Value");
                        CvWeakRef.DesignRadius = prevRadius;
                        return;
                    }

                    brokenRules = GetBrokenValidation("TangentLengthOut");
                    if (brokenRules.Count > 0)
                    {
                        MessageBox.Show(ProjWeakRef.CurrentRoadString.Mark + " - " + CvWeakRef.Mark + ": " + brokenRules[0].Description, "Invalid Radius Value");
                        CvWeakRef.DesignRadius = prevRadius;
                        return;
                    }

                    // The spirals are reset only after both checks pass, so a rejected radius
                    // keeps the old spiral lengths. This is the same -1 that the UserDesignSpeed
                    // setter writes.
                    CvWeakRef.SpiralIn.DefinedLength = -1;
                    CvWeakRef.SpiralOut.DefinedLength = -1;

                    // This reset-reset-undo sequence closes every accepted edit in this class,
                    // including ChangeStandards.
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("DesignRadius changed", true);
                }
            }
        }

        [Category("\t\tStandards")]
        [DisplayName("Min. Length Runoff of Spiral Curve")]
        [PropertyOrder(6)]
        [Description("Minimum Length Runoff of Spiral Curve")]
        public double MinLengthRunoffSpiralCurve => CvWeakRef.MinLengthRunoffSpiralCurve;

        [Category("\t\tStandards")]
        [DisplayName("Design Standard")]
        [PropertyOrder(1)]
        [Description("The design standard of the road.")]
        [Editor(typeof(DesignStandardUIEditor), typeof(UITypeEditor))]
        public string DesignStandards
        {
            get
            {
                // Built from the four hidden standard properties. The ToString flag is true only
                // when the project's design standard type is V1.
                return new DesignType()
                {
                    Category = Category,
                    DesignStandardID = DesignStandardID,
                    LocationType = LocationType,
                    TerrainType = TerrainType
                }.ToString(ProjWeakRef.Parameter.RoadDesign.DesignStandards == ParaRoad.StandardType.V1);
            }
            // The value is ignored. The hidden LocationType, DesignStandardID, Category and
            // TerrainType setters and ChangeStandards are the write paths shown here.
            set { }
        }

        [Browsable(false)]
        public TypeOfLocation LocationType
        {
            get { return CvWeakRef.LocationType; }
            // Unlike ChangeStandards, this setter changes one field without adjusting design
            // speed, and runs no validation.
            set
            {
                if (CvWeakRef.LocationType != value)
                {
                    CvWeakRef.LocationType = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("LocationType changed", true);
                }
            }
        }

        [Browsable(false)]
        public string DesignStandardID
        {
            get { return CvWeakRef.DesignStandardID; }
            // A string comparison, so an ID differing only in case counts as a change and records
            // an undo point.
            set
            {
                if (CvWeakRef.DesignStandardID != value)
                {
                    CvWeakRef.DesignStandardID = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("DesignStandardID changed", true);
                }
            }
        }

        [Browsable(false)]
        public RoadCategory Category
        {
            get { return CvWeakRef.Category; }
            // Like the other hidden standard setters, it leaves UserDesignSpeed, DesignRadius and
            // the spirals untouched.
            set
            {
                if (CvWeakRef.Category != value)
                {
                    CvWeakRef.Category = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("Category changed", true);
                }
            }
        }

        [Browsable(false)]
        public AreaTerrainType TerrainType
        {
            get { return CvWeakRef.TerrainType; }
            // Changes only the terrain field before the shared reset-reset-undo sequence.
            set
            {
                if (CvWeakRef.TerrainType != value)
                {
                    CvWeakRef.TerrainType = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("TerrainType changed", true);
                }
            }
        }

        [Category("\t\tStandards")]
        [DisplayName("Max. Design Speed")]
        [PropertyOrder(2)]
        [Description("Maximum design speed as specified by the guideline")]
        public int MaxDesignSpeed => CvWeakRef.MaxDesignSpeed;

        /// <summary>
        /// The raw fraction, not percent text. The SuperelevationRate setter uses it as the upper
        /// limit.
        /// </summary>
        [Browsable(false)]
        public double MaxSuperelevationRate => CvWeakRef.MaxSuperElevationRate;

        [Category("Design Parameter")]
        [DisplayName("Design Speed")]
        [PropertyOrder(1)]
        [Description("Design speed required")]
        [Editor(typeof(DesignSpeedUIEditor), typeof(UITypeEditor))]
        public int UserDesignSpeed
        {
            get
            {
                // Returns 0 when reading the curve's speed throws.
                try { return CvWeakRef.UserDesignSpeed; }
                catch { return 0; }
            }
            set
            {
                if (CvWeakRef.UserDesignSpeed != value)
                {
                    CvWeakRef.UserDesignSpeed = value;
                    // MinRadius is read after the new speed is written, so the radius follows the
                    // new speed. Any user-set radius is replaced without running the radius
                    // validators.
                    CvWeakRef.DesignRadius = CvWeakRef.MinRadius;
                    CvWeakRef.SpiralIn.DefinedLength = -1;
                    CvWeakRef.SpiralOut.DefinedLength = -1;

                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("UserDesignSpeed changed", true);
                }
            }
        }

        [Browsable(false)]
        public double SuperelevationRate
        {
            get { return CvWeakRef.SuperElevation.SuperEValue; }
            set
            {
                // The limit is strict and checked before equality: with a maximum of 0.08, 0.08 is
                // accepted and 0.09 shows "Superelevation rate > 8.0 %" and changes nothing.
                if (value > MaxSuperelevationRate)
                {
                    MessageBox.Show(Form.ActiveForm, "Superelevation rate > " + MaxSuperElevationRateT, "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (CvWeakRef.SuperElevation.SuperEValue != value)
                {
                    CvWeakRef.SuperElevation.SuperEValue = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("SuperelevationRate changed", true);
                }
            }
        }

        [Browsable(false)]
        [Category("Design Parameter")]
        [DisplayName("Superelevation Rate, %")]
        [PropertyOrder(2)]
        [Description("Full superelevation rate (%)")]
        public string SuperelevationRateT
        {
            // Displays the stored fraction as a percent, for example 0.075 as "7.5 %".
            get { return SuperelevationRate.ToString("0.0 %"); }
            set
            {
                // " 7.5 %" trims to "7.5 %", and the '%' at index 4 cuts it to "7.5 ". TryParse
                // accepts the trailing space, giving 7.5 and then 0.075. If '%' is at index 0,
                // iPos > 0 is false, the whole string is kept, parsing fails, and nothing changes.
                value = value.TrimStart();
                int iPos = value.IndexOf('%');
                value = value.Substring(0, iPos > 0 ? iPos : value.Length);
                // Parsing uses the current culture. Unparsable text is silently ignored, with no
                // message.
                if (double.TryParse(value, out double sEvalue)) SuperelevationRate = sEvalue / 100;
            }
        }

        /// <summary>
        /// All four fields are written before MaxDesignSpeed is read, so the speed reflects the new
        /// combination. There is no equality check, so an undo point is recorded even when nothing
        /// differs. Unlike the UserDesignSpeed setter, radius and spirals are left unchanged.
        /// </summary>
        public void ChangeStandards(TypeOfLocation location, string designStd, RoadCategory category, AreaTerrainType terrain)
        {
            CvWeakRef.LocationType = location;
            CvWeakRef.DesignStandardID = designStd;
            CvWeakRef.Category = category;
            CvWeakRef.TerrainType = terrain;
            CvWeakRef.UserDesignSpeed = CvWeakRef.MaxDesignSpeed;

            ProjWeakRef.ResetAnalysisResult();
            ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
            ProjWeakRef.SetUndoPoint("DesignStandards changed", true);
        }

        [Category("Design Parameter")]
        [DisplayName("Spiral Length In, m")]
        [PropertyOrder(2)]
        [Description("Length of spiral")]
        [PropertyAttributesProvider("Update")]
        public string SpiralLengthIn
        {
            get
            {
                try
                {
                    // Three decimals. Empty text is returned if reading the spiral throws.
                    double dLength = CvWeakRef.SpiralIn.DefinedLength;
                    return dLength.ToString("0.000");
                }
                catch { return string.Empty; }
            }
            set
            {
                value = value.Trim();
                // Unparsable text is ignored without a message, leaving the spiral unchanged.
                if (double.TryParse(value, out double dLength))
                {
                    if (CvWeakRef.SpiralIn.DefinedLength != dLength)
                    {
                        // Restored if the tangent-in rule breaks. The validators read the curve,
                        // so the candidate must be written first.
                        double backup = CvWeakRef.SpiralIn.DefinedLength;
                        CvWeakRef.SpiralIn.DefinedLength = dLength;

                        // Only the incoming tangent is checked here, because this spiral affects
                        // the tangent-in side. SpiralLengthOut checks TangentLengthOut instead.
                        ReadOnlyCollection<IValidator> brokenRules = GetBrokenValidation("TangentLengthIn");
                        if (brokenRules.Count > 0)
                        {
                            MessageBox.Show(ProjWeakRef.CurrentRoadString.Mark + " - " + CvWeakRef.Mark + ": " + brokenRules[0].Description, "Invalid Spiral Length Value");
                            CvWeakRef.SpiralIn.DefinedLength = backup;
                            return;
                        }

                        ProjWeakRef.ResetAnalysisResult();
                        ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                        ProjWeakRef.SetUndoPoint("SpiralLengthIn changed", true);
                    }
                }
            }
        }

        [Category("Design Parameter")]
        [DisplayName("Spiral Length Out, m")]
        [PropertyOrder(2)]
        [Description("Length of spiral")]
        [PropertyAttributesProvider("Update")]
        public string SpiralLengthOut
        {
            get
            {
                try
                {
                    double dLength = CvWeakRef.SpiralOut.DefinedLength;
                    return dLength.ToString("0.000");
                }
                catch { return string.Empty; }
            }
            set
            {
                value = value.Trim();
                // Mirrors SpiralLengthIn for the outgoing spiral, including silently ignoring
                // unparsable text.
                if (double.TryParse(value, out double dLength))
                {
                    if (CvWeakRef.SpiralOut.DefinedLength != dLength)
                    {
                        double backup = CvWeakRef.SpiralOut.DefinedLength;
                        CvWeakRef.SpiralOut.DefinedLength = dLength;

                        // Only TangentLengthOut is checked. On failure the backup is restored and
                        // the project is not reset.
                        ReadOnlyCollection<IValidator> brokenRules = GetBrokenValidation("TangentLengthOut");
                        if (brokenRules.Count > 0)
                        {
                            MessageBox.Show(ProjWeakRef.CurrentRoadString.Mark + " - " + CvWeakRef.Mark + ": " + brokenRules[0].Description, "Invalid Spiral Length Value");
                            CvWeakRef.SpiralOut.DefinedLength = backup;
                            return;
                        }

                        ProjWeakRef.ResetAnalysisResult();
                        ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                        ProjWeakRef.SetUndoPoint("SpiralLengthOut changed", true);
                    }
                }
            }
        }

        /// <summary>
        /// Shares its display name with SpiralLengthIn. Update never shows both, since one needs
        /// Fixed mode and the other MaxRelativeGradient.
        /// </summary>
        [Category("Design Parameter")]
        [DisplayName("Spiral Length In, m")]
        [PropertyOrder(1)]
        [Description("Length of spiral")]
        [PropertyAttributesProvider("Update")]
        public string RunOffLengthIn => CvWeakRef.SpiralIn.RunOffLength.ToString("0.000");

        [Category("Design Parameter")]
        [DisplayName("Spiral Length Out, m")]
        [PropertyOrder(2)]
        [Description("Length of spiral")]
        [PropertyAttributesProvider("Update")]
        public string RunOffLengthOut => CvWeakRef.SpiralOut.RunOffLength.ToString("0.000");

        /// <summary>
        /// Reads the outgoing spiral's runoff. Update shows this row only when both spiral lengths
        /// are zero under MaxRelativeGradient, where the per-side rows are hidden.
        /// </summary>
        [Category("Design Parameter")]
        [DisplayName("Runoff Length, m")]
        [PropertyOrder(2)]
        [Description("Length of runoff")]
        [PropertyAttributesProvider("Update")]
        public string RunOffLength => CvWeakRef.SpiralOut.RunOffLength.ToString("0.000");

        [Category("Output")]
        public string N
        {
            get
            {
                try
                {
                    // Coordinates use three decimals, while the lengths below use two. Each output
                    // getter returns empty text when the curve read throws.
                    double North = CvWeakRef.N;
                    return North.ToString("0.000");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string E
        {
            get
            {
                try
                {
                    double East = CvWeakRef.E;
                    return East.ToString("0.000");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string TangentBearingIn
        {
            get
            {
                try
                {
                    // The curve value passes through XMath.Rad2Deg and is formatted with two
                    // decimals. The ° in the format string is a literal suffix.
                    double bearingIn = XMath.Rad2Deg(CvWeakRef.TangentBearingIn);
                    return bearingIn.ToString("0.00°");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string TangentBearingOut
        {
            get
            {
                try
                {
                    double bearingOut = XMath.Rad2Deg(CvWeakRef.TangentBearingOut);
                    return bearingOut.ToString("0.00°");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string DeviationAngle
        {
            get
            {
                try
                {
                    double devAngle = XMath.Rad2Deg(CvWeakRef.DeviationAngle);
                    return devAngle.ToString("0.00°");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string IPLengthIn
        {
            get
            {
                try
                {
                    // Formatted with two decimals. A throwing read shows an empty cell rather than
                    // an error.
                    double ipLenIn = CvWeakRef.IPLengthIn;
                    return ipLenIn.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string IPLengthOut
        {
            get
            {
                try
                {
                    double ipLenOut = CvWeakRef.IPLengthOut;
                    return ipLenOut.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string Radius
        {
            get
            {
                try
                {
                    double radius = CvWeakRef.Radius;
                    return radius.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string DegreeOfCurvature
        {
            get
            {
                try
                {
                    // Shown in the same degree format as the bearings.
                    double degree = XMath.Rad2Deg(CvWeakRef.DegreeOfCurvature);
                    return degree.ToString("0.00°");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        [PropertyAttributesProvider("Update")]
        public string SpiralCurvature
        {
            get
            {
                try
                {
                    // Visible only while at least one spiral length is non-zero, as decided by
                    // Update.
                    double desRadSpiral = XMath.Rad2Deg(CvWeakRef.SpiralCurvature);
                    return desRadSpiral.ToString("0.00°");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string ArcLength
        {
            get
            {
                try
                {
                    double arcLength = CvWeakRef.ArcLength;
                    return arcLength.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string ArcAngle
        {
            get
            {
                try
                {
                    double deltaAngle = XMath.Rad2Deg(CvWeakRef.ArcAngle);
                    return deltaAngle.ToString("0.00°");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string TangentLengthIn
        {
            get
            {
                try
                {
                    // This computed value is what the TangentLengthIn validator guards when radius
                    // or spiral-in changes.
                    double tanLenIn = CvWeakRef.TangentLengthIn;
                    return tanLenIn.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string TangentLengthOut
        {
            get
            {
                try
                {
                    // This computed value is what the TangentLengthOut validator guards when
                    // radius or spiral-out changes.
                    double tanLenOut = CvWeakRef.TangentLengthOut;
                    return tanLenOut.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string ExternalDistance
        {
            get
            {
                try
                {
                    double extDist = CvWeakRef.ExternalDistance;
                    return extDist.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string ChordDistance
        {
            get
            {
                try
                {
                    double chordDist = CvWeakRef.ChordDistance;
                    return chordDist.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        [Category("Output")]
        public string MiddleOrdinate
        {
            get
            {
                try
                {
                    double middleOrdinate = CvWeakRef.MiddleOrdinate;
                    return middleOrdinate.ToString("0.00");
                }
                catch { return string.Empty; }
            }
        }

        /// <summary>
        /// Named by the PropertyAttributesProvider("Update") attributes above. It handles all six
        /// such properties, and any other name leaves prop unchanged.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            // Only exact zeros on both sides count. The -1 written by the radius and speed setters
            // does not, so spirals reset to -1 still count as selected.
            bool isSpiralDeSelected = CvWeakRef.SpiralIn.DefinedLength == 0 && CvWeakRef.SpiralOut.DefinedLength == 0;
            switch (prop.Name)
            {
                case "SpiralLengthIn":
                case "SpiralLengthOut":
                    // In Fixed mode the editable lengths show even when both are zero. In every
                    // other mode they are hidden.
                    prop.IsBrowsable = ProjWeakRef.Parameter.RoadDesign.SpiralCalculation == SpiralCalculation.Fixed;
                    break;
                case "RunOffLengthIn":
                case "RunOffLengthOut":
                    // Example: under MaxRelativeGradient with In=0 and Out=0, these two rows hide,
                    // RunOffLength shows, and SpiralCurvature hides.
                    prop.IsBrowsable = ProjWeakRef.Parameter.RoadDesign.SpiralCalculation == SpiralCalculation.MaxRelativeGradient && !isSpiralDeSelected;
                    break;
                case "RunOffLength":
                    prop.IsBrowsable = ProjWeakRef.Parameter.RoadDesign.SpiralCalculation == SpiralCalculation.MaxRelativeGradient && isSpiralDeSelected;
                    break;
                case "SpiralCurvature":
                    // Independent of the calculation mode.
                    prop.IsBrowsable = !isSpiralDeSelected;
                    break;
            }
        }
    }
}
