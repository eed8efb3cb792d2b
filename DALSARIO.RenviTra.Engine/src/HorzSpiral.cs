/*
 * Computes the transition spiral at one end of a horizontal curve from the values of its parent
 * curve. Length is taken either from a defined length scaled by a lane-count factor, or from the
 * curve's superelevation runoff length. Xs and Ys are series expansions evaluated at that length,
 * and K, P, ST, OC, LC, LT and TangentLength are built from them. Delegator attributes list each
 * property's inputs, so a change on the parent curve or road flows on to the values derived from
 * it. Only the calculation type and the user-defined length are saved; everything else is
 * recomputed.
 */
namespace DALSARIO.RenviTra.Engine;

using DALSARIO.Library.Mvvm;
using DALSARIO.Parameters.Road;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

public class HorzSpiral : CachingObservableObject, IMESSerialize
{
    /// <summary>
    /// These are property-name keys used in Delegator attributes and as storage or cache keys for
    /// Get, Set and GetCached.
    /// </summary>
    public const string PProperty = "P";
    public const string STProperty = "ST";
    public const string OCProperty = "OC";
    public const string LCProperty = "LC";
    public const string LTProperty = "LT";
    public const string XsProperty = "Xs";
    public const string YsProperty = "Ys";
    public const string CurvatureProperty = "Curvature";
    public const string DefinedLengthProperty = "DefinedLength";
    public const string SpiralCalculationTypeProperty = "SpiralCalculationType";
    public const string LengthProperty = "Length";
    public const string RunOffLengthProperty = "RunOffLength";
    public const string TangentLengthProperty = "TangentLength";

    public HorzSpiral(HorzCurve parent)
    {
        this.ParentCurve = parent;
        // ParentCurve is a plain auto-property rather than a Set-backed one, so the change is
        // raised by hand.
        RaisePropertyChanged(nameof(this.ParentCurve));
    }

    public HorzCurve ParentCurve { get; private set; }

    public ConstructionLine ConnectedLine
    {
        get => Get<ConstructionLine>();
        set => Set(value);
    }

    /// <summary>
    /// Gets spiral K
    /// </summary>
    [Delegator(XsProperty)]
    [Delegator(CurvatureProperty)]
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.Radius))]
    public double K
    {
        get
        {
            if (this.ParentCurve == null)
            {
                return 0;
            }

            // Curvature is passed straight to Math.Sin, which takes radians. Without a parent
            // curve, this gives 0.
            return this.Xs - this.ParentCurve.Radius * Math.Sin(this.Curvature);
        }
    }

    /// <summary>
    /// Gets spiral P
    /// </summary>
    [Delegator(YsProperty)]
    [Delegator(CurvatureProperty)]
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.Radius))]
    public double P
    {
        get
        {
            if (this.ParentCurve == null)
            {
                return 0;
            }

            // This is Ys minus R(1 − cos θ), using the same radian angle as K.
            return this.Ys - this.ParentCurve.Radius * (1 - Math.Cos(this.Curvature));
        }
    }

    /// <summary>
    /// Gets Total tangent length for spiral curve
    /// </summary>
    [Delegator(YsProperty)]
    [Delegator(CurvatureProperty)]
    public double ST => this.Ys / Math.Sin(this.Curvature);

    /// <summary>
    /// Gets deflection angle termination of spiral
    /// </summary>
    [Delegator(XsProperty)]
    [Delegator(YsProperty)]
    public double OC => Math.Atan(this.Ys / this.Xs);

    /// <summary>
    /// Gets Length of cord from end of spiral (TS or ST) to Spiral intersection point
    /// </summary>
    [Delegator(XsProperty)]
    [Delegator(YsProperty)]
    public double LC => Math.Sqrt(Math.Pow(this.Xs, 2) + Math.Pow(this.Ys, 2));

    /// <summary>
    /// Gets Total Tangent length of spiral
    /// From TS or ST to SI
    /// </summary>
    [Delegator(XsProperty)]
    [Delegator(YsProperty)]
    [Delegator(CurvatureProperty)]
    public double LT => this.Xs - this.Ys / Math.Tan(this.Curvature);

    /// <summary>
    /// Calculates the X spiral component
    /// (X from TS to HC or ST to CS)
    /// </summary>
    [Delegator(LengthProperty)]
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.Radius))]
    public double Xs
    {
        get
        {
            if (this.ParentCurve == null)
            {
                return 0;
            }

            // Length is passed as both the position and the spiral length, so every series term is
            // evaluated at the end of the spiral.
            return CalcSpiralX(this.Length, this.Length, this.ParentCurve.Radius);
        }
    }

    /// <summary>
    /// Calculates the Y spiral component
    /// (Y from TS to HC or ST to CS)
    /// </summary>
    [Delegator(LengthProperty)]
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.Radius))]
    public double Ys
    {
        get
        {
            if (this.ParentCurve == null)
            {
                return 0;
            }

            return CalcSpiralY(this.Length, this.Length, this.ParentCurve.Radius);
        }
    }

    private static double CalcSpiralX(double len, double spiralLen, double radius)
    {
        if (spiralLen == 0)
        {
            return 0;
        }

        // This is a three-term series. For example, with len = spiralLen = 60 and radius 300: 60 −
        // 777,600,000/12,960,000,000 + about 0.00003, which is about 59.94. A zero spiral length
        // returns 0 before any division.
        return len
            - Math.Pow(len, 5) / (40 * Math.Pow(spiralLen, 2) * Math.Pow(radius, 2))
            + Math.Pow(len, 9) / (3456 * Math.Pow(spiralLen, 4) * Math.Pow(radius, 4));
    }

    private static double CalcSpiralY(double len, double spiralLen, double radius)
    {
        if (spiralLen == 0)
        {
            return 0;
        }

        // With the same inputs (60, 60, 300): 216,000/108,000 = 2.0, minus about 0.00143, which is
        // about 1.9986.
        return Math.Pow(len, 3) / (6 * spiralLen * radius)
            - Math.Pow(len, 7) / (336 * Math.Pow(spiralLen, 3) * Math.Pow(radius, 3))
            + Math.Pow(len, 11) / (42240 * Math.Pow(spiralLen, 5) * Math.Pow(radius, 5));
    }

    [Delegator(LengthProperty)]
    [Delegator(nameof(ParentCurve),nameof(HorzCurve.DegreeOfCurvature))]
    public double Curvature
    {
        get
        {
            if (this.ParentCurve == null)
            {
                return 0;
            }

            // The result feeds Math.Sin, Cos and Tan directly, so it is used as an angle in
            // radians. When Length is 0 it is 0, so ST and LT divide 0 by 0 and give NaN.
            return this.Length * this.ParentCurve.DegreeOfCurvature / 200;
        }
    }

    [Delegator(nameof(ParentCurve), nameof(HorzCurve.MinLengthRunoffSpiralCurve))]
    public double DefinedLength
    {
        get
        {
            if (this.ParentCurve == null)
            {
                return 0;
            }

            // A null stored value means no user length has been set. In that case the parent's
            // minimum runoff spiral length is used.
            var val = Get<double?>(DefinedLengthProperty);
            if (val == null)
            {
                return ParentCurve.MinLengthRunoffSpiralCurve;
            }
            return val.Value;
        }
        // Any negative value clears the stored length back to null, which restores the parent
        // fallback.
        set => Set(value < 0 ? (double?)null : value, DefinedLengthProperty);
    }

    public SpiralCalculation SpiralCalculationType
    {
        get => Get<SpiralCalculation>();
        set => Set(value);
    }

    [Delegator(nameof(SpiralCalculationType))]
    [Delegator(nameof(DefinedLength))]
    [Delegator(nameof(ParentCurve),nameof(HorzCurve.ParentRoad),nameof(ParentCurve.ParentRoad.NrOfLanes))]
    [Delegator(nameof(RunOffLength))]
    public double Length => GetCached(
            () => {
                if (ParentCurve == null)
                {
                    return 0d;
                }
                else
                {
                    switch (SpiralCalculationType)
                    {
                        case SpiralCalculation.Fixed:
                            // The factor for key 2 is read first as the fallback, so the table
                            // must contain key 2. The actual lane count replaces it when present.
                            decimal factor = RoadString.AdjustmentFactors[2];
                            if(RoadString.AdjustmentFactors.ContainsKey(ParentCurve.ParentRoad.NrOfLanes))
                            {
                                factor = RoadString.AdjustmentFactors[ParentCurve.ParentRoad.NrOfLanes];
                            }
                            return DefinedLength * (double)factor;
                        case SpiralCalculation.MaxRelativeGradient:
                            // A defined length of exactly 0 switches the spiral off in this mode.
                            // Any other value only enables it, because the runoff length is
                            // returned instead.
                            if(DefinedLength == 0)
                            {
                                return 0;
                            }
                            return RunOffLength;
                        default:
                            throw new ArgumentException("Unknown spiral calculation type: " + SpiralCalculationType);
                    }
                }
            },
            LengthProperty
        );

    /// <summary>
    /// Gets RunOffLength
    /// </summary>
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.IsLeftTurning))]
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.SuperElevation), nameof(ParentCurve.SuperElevation.RightSuperE))]
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.SuperElevation), nameof(ParentCurve.SuperElevation.LeftSuperE))]
    [Delegator(nameof(ParentCurve),nameof(HorzCurve.UserDesignSpeed))]
    public double RunOffLength
    {
        get
        {
            if(ParentCurve == null)
            {
                return 0;
            }

            // A left-turning curve takes its length from the right superelevation, and a
            // right-turning curve from the left.
            return this.ParentCurve.IsLeftTurning ?
                this.ParentCurve.ComputeTransitionLength(this.ParentCurve.SuperElevation.RightSuperE) :
                this.ParentCurve.ComputeTransitionLength(this.ParentCurve.SuperElevation.LeftSuperE);
        }
    }

    [Delegator(nameof(ParentCurve), nameof(HorzCurve.Radius))]
    [Delegator(nameof(P))]
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.TangentBearingOut))]
    [Delegator(nameof(ParentCurve), nameof(HorzCurve.TangentBearingIn))]
    [Delegator(nameof(K))]
    public double TangentLength =>
        GetCached(() =>
            {
                // Computes (R + P)·|tan(|Δ|/2)| + K, where Δ is the change in bearing. For
                // example, R = 300, P = 0.5 and Δ = 0.5 rad gives 300.5 × 0.2553 ≈ 76.73, plus K.
                return ParentCurve == null ? 
                    0d : 
                    (ParentCurve.Radius + P)
                    * Math.Abs(Math.Tan(Math.Abs((ParentCurve.TangentBearingOut - ParentCurve.TangentBearingIn) / 2))) + K;
            }, 
            TangentLengthProperty);

    public void Serialize(BinaryWriter writer)
    {
        // No version tag is written. The two values must be read back in this same order by
        // Deserialize.
        writer.Write((int)SpiralCalculationType);
        // Writes the user value, or -1 when none is set, so reloading restores the fallback to the
        // parent.
        writer.Write(Get<double?>(DefinedLengthProperty) ?? -1d);
    }

    public void Deserialize(BinaryReader reader)
    {
        SpiralCalculationType = (SpiralCalculation)reader.ReadInt32();
        // Assigning through the setter turns the stored −1 back into the unset state.
        DefinedLength = reader.ReadDouble();
    }
}
