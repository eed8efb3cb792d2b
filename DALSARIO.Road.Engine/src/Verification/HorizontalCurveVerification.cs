/*
 * Checks one horizontal curve and keeps warnings and errors about it in sync with the curve's
 * data. Four boolean properties each test one rule: the arc angle is not negative, the
 * superelevation is within the rural or urban maximum, it is not below the incoming line's
 * crossfall, and spiral runout lengths match the suggested value. OnMyPropertyChanged rebuilds the
 * matching output whenever one of these properties is reported changed. It skips this work while
 * the main road is updating. Each rule has a nested output class that builds the message and
 * display.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.RoadStandards;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Horizontal;
using DALSARIO.Library.Mvvm;
using static DALSARIO.Geometry.Epsilon;
using static System.Math;
using Crossfall = DALSARIO.Road.Data.Entities.Superelevation.CrossfallDefinition;
using CurveDataEngine = DALSARIO.Road.Data.Entities.Horizontal.HorizontalCurve;

namespace DALSARIO.Road.Engine.Verification
{
  public class HorizontalCurveVerification : CurveVerification<HorzCurveEngine, HorizontalPoint, HorzLineEngine>
  {
    /// <summary>
    /// Also used by the superelevation branches in OnMyPropertyChanged to build the inner curve
    /// display.
    /// </summary>
    private readonly IEntityDisplayFactory<HorzCurveEngine> _curveFac;
    /// <summary>
    /// Each branch except the arc angle one in OnMyPropertyChanged runs only when this is non-null.
    /// </summary>
    private readonly ISuperelevationDisplayFactory _supereDisplay;

    private SuperelevationParams SupereParams { get; }

    private HorizontalAlignmentParams HorizontalAlignmentParams { get; }

    /// <summary>
    /// Curves are reported at Error level by the base class, while most nested outputs here set
    /// their own level. Fields are assigned before each RaisePropertyChanged, so anything reacting
    /// to a notice finds them set.
    /// </summary>
    public HorizontalCurveVerification(RoadStringEngine mainRoad, 
      HorzCurveEngine c, 
      SuperelevationParams supereParams,
      HorizontalAlignmentParams horizontalAlignmentParams,
      IEntityDisplayFactory<IEnumerable<HorzCurveEngine>> curvesFac,
      ISuperelevationDisplayFactory supereDisplay,
      IEntityDisplayFactory<HorzCurveEngine> curveFac) : base(mainRoad, c, VerificationOutput.Level.Error, curvesFac, curveFac)
    {
      this._curveFac = curveFac;
      this._supereDisplay = supereDisplay;
      this.RaisePropertyChanged(nameof (IsValidCurve));
      this.SupereParams = supereParams;
      this.RaisePropertyChanged(nameof (SupereParams));
      this.HorizontalAlignmentParams = horizontalAlignmentParams;
      this.RaisePropertyChanged("HorizontalAlignmentParams");
      this.RaisePropertyChanged(nameof (IsSuperEValid));
    }

    /// <summary>
    /// The Delegator attributes list the property paths the getter reads: the calculation method,
    /// each spiral's user runout length and the curve's suggested runout length.
    /// </summary>
    [Delegator(nameof(HorizontalAlignmentParams), nameof(HorizontalAlignmentParams.RunOutCalculation))]
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.SpiralIn), nameof(HorzSpiralEngine.UserDefinedRunoutLength))]
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.SpiralOut), nameof(HorzSpiralEngine.UserDefinedRunoutLength))]
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.Data), nameof(CurveDataEngine.CurveStandardValues),
      nameof(CurveStandardValues.SuggestedRunoutLength))]
    bool IsSameWithCompute
    {
      get
      {
        // When the user defines runout lengths, no comparison is made and the check passes.
        if (HorizontalAlignmentParams.RunOutCalculation == RunOutCalculationMethod.UserDefined)
        {
          return true;
        }

        // A missing spiral on either side is skipped, so a curve with no spirals passes.
        if (Curve?.SpiralIn != null)
        {
          if (!RunOutLengthEqual(Curve.SpiralIn))
            return false;
        }

        if (Curve?.SpiralOut != null)
        {
          if (!RunOutLengthEqual(Curve.SpiralOut))
            return false;
        }

        return true;
      }
    }

    /// <summary>
    /// Both spirals are compared with the same SuggestedRunoutLength of the curve, within the Value
    /// tolerance of Epsilon.
    /// </summary>
    private bool RunOutLengthEqual(HorzSpiralEngine curveSpiral)
    {
      // A spiral whose type is Circular has no runout to compare and always passes.
      if (curveSpiral.CurveType == HorizontalCurveType.Circular)
        return true;
      return ((IsEqual(curveSpiral.UserDefinedRunoutLength, Curve.Data.CurveStandardValues.SuggestedRunoutLength, Value)));
    }


    /// <summary>
    /// A negative arc angle fails, and zero passes. A failure produces an Error-level
    /// ArcAngleVerification.
    /// </summary>
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.ArcAngle))]
    bool IsValidCurve => this.Curve.ArcAngle >= 0.0;

    /// <summary>
    /// Warning shown when IsSameWithCompute is false. It offers judgement advice instead of a
    /// required change.
    /// </summary>
    class UserDefineRunoutLengthVerificationOutput : VerificationOutput
    {
      public UserDefineRunoutLengthVerificationOutput(HorzCurveEngine curve, 
        IEntityDisplayFactory<HorzCurveEngine> curveFac)
        : base($"Runout Length at {curve.Mark} is not according to the ATJ Table values", Level.Warning, curveFac.Create(curve), "Use your judgment according to your design needs")
      {
      }
    }

    [Delegator(nameof(Curve), nameof(HorzCurveEngine.Superelevation),nameof(SuperelevationDefinition.SuperEValue))]
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.Superelevation),nameof(SuperelevationDefinition.Type))]
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.Data), nameof(CurveDataEngine.CurveStandardValues),
      nameof(CurveStandardValues.LocationType))]
    [Delegator(nameof(SupereParams), nameof(DALSARIO.Road.Data.Entities.Superelevation.SuperelevationParams.MaxSupereRural))]
    [Delegator(nameof(SupereParams), nameof(DALSARIO.Road.Data.Entities.Superelevation.SuperelevationParams.MaxSupereUrban))]
    bool IsSuperEBelowLimit
    {
      get {
        // Superelevation that is not given as a direct value is not checked against the limit.
        if (this.Curve.Superelevation.Type != SuperelevationValueType.Value)
        {
          return true;
        }

        // Example: a rural curve with MaxSupereRural 0.08 and SuperEValue 0.10 returns false and
        // gives a warning. A value equal to the limit passes.
        var limit = this.limit2();
        return this.Curve.Superelevation.SuperEValue <= limit;
      }
    }

    /// <summary>
    /// Rural uses MaxSupereRural, and every other location type falls through to MaxSupereUrban.
    /// </summary>
    double limit2()
    {
      var limit = this.Curve.Data.CurveStandardValues.LocationType == TypeOfLocation.Rural
        ? SupereParams.MaxSupereRural
        : SupereParams.MaxSupereUrban;
      return limit;
    }

    /// <summary>
    /// Gives the location type name printed in the limit warning.
    /// </summary>
    string LocationType()
    {
      return this.Curve.Data.CurveStandardValues.LocationType.ToString();
    }

    class ArcAngleVerification : CurveSpecificVerification
    {
      public ArcAngleVerification(HorzCurveEngine curve, IEntityDisplayFactory<HorzCurveEngine> curveFac)
        : base(curve,
          $"Calculated arc angle for {curve.Mark} is not a valid value.",
          VerificationOutput.Level.Error, curveFac.Create(curve), "Change the design radius, or spiral length to make it a valid value")
      {
      }
    }

    /// <summary>
    /// The limit is a fraction, and the message multiplies it by 100 to show it as a percentage, so
    /// 0.25 prints as 25%.
    /// </summary>
    class SuperEBelowLimitVerificationOutput : VerificationOutput
    {
      private readonly string _curveMark;
      private readonly string _locationType;

      public SuperEBelowLimitVerificationOutput(string curveMark, double limit, string locationType, IEntityDisplay display = null)
        : base($"Superelevation rate at {curveMark} is higher than the {locationType} maximum rate {limit * 100}%.",
          VerificationOutput.Level.Warning, display, "reduce the superelevation rate to lower than maximum rate")
      {
        this._curveMark = curveMark;
        this._locationType = locationType;
      }

      /// <summary>
      /// Equality compares only curve mark and location type, not the limit or display. Two
      /// warnings for the same curve and location are therefore equal even if the limit changed.
      /// </summary>
      public override bool Equals(object obj)
      {
        return obj is SuperEBelowLimitVerificationOutput output &&
               string.Equals(_curveMark, output._curveMark) &&
               string.Equals(_locationType, output._locationType);
      }

      /// <summary>
      /// Combines the same two fields used by Equals, so equal outputs hash alike.
      /// </summary>
      public override int GetHashCode()
      {
        return _curveMark.GetHashCode() ^ _locationType.GetHashCode();
      }
    }
    /// <summary>
    /// Compares superelevation with the incoming line's crossfall on both sides. A curve with no
    /// LineIn, or with non-value superelevation, passes.
    /// </summary>
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.Superelevation),nameof(SuperelevationDefinition.SuperEValue))]
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.Superelevation),nameof(SuperelevationDefinition.Type))]
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.LineIn), nameof(HorzLineEngine.Crossfall), nameof(Crossfall.Left))]
    [Delegator(nameof(Curve), nameof(HorzCurveEngine.LineIn), nameof(HorzLineEngine.Crossfall), nameof(Crossfall.Right))]
    bool IsSuperEValid
    {
      get
      {
        if (Curve.Superelevation.Type != SuperelevationValueType.Value || Curve.LineIn == null)
          return true;

        // Example: crossfall Left 0.02 and Right -0.03 gives Min(-0.02, 0.03) = -0.02. A
        // SuperEValue of -0.025 then fails, and 0.01 passes.
        return (Curve.Superelevation.SuperEValue >= Min(-Curve.LineIn.Crossfall.Left, -Curve.LineIn.Crossfall.Right));
      }
    }

    /// <summary>
    /// Raises change notices for all four rule properties, the names the branches of
    /// OnMyPropertyChanged handle.
    /// </summary>
    void NotifyEveryone()
    {
      this.RaisePropertyChanged(nameof(IsValidCurve));
      this.RaisePropertyChanged(nameof(IsSuperEBelowLimit));
      this.RaisePropertyChanged(nameof(IsSuperEValid));
      this.RaisePropertyChanged(nameof(IsSameWithCompute));
    }

    /// <summary>
    /// Each branch removes the existing output of its type and then passes a fresh one to
    /// UpdateOutput. The first argument is true when the rule fails, so a passing rule leaves no
    /// output of that type.
    /// </summary>
    protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
      base.OnMyPropertyChanged(sender, args);

      // No outputs are rebuilt during a road update, and checks run against final data once it
      // ends.
      if (this.MainRoad.IsUpdating)
        return;


      // When data updating finishes, every rule is re-announced so all outputs are refreshed
      // together.
      if (args.PropertyName == "IsDataUpdating")
      {
        if(this.MainRoad.IsUpdating == false && Curve != null )
          NotifyEveryone();
      }
      if (args.PropertyName == nameof(this.IsValidCurve) && _curveFac != null)
      {
        this.RemoveOutputOfType<ArcAngleVerification>();
        var output = new ArcAngleVerification(Curve, _curveFac);
        this.UpdateOutput(!IsValidCurve, output);
      }
      else if (args.PropertyName == nameof(this.IsSuperEBelowLimit) && _supereDisplay != null)
      {
        this.RemoveOutputOfType<SuperEBelowLimitVerificationOutput>();
        // The superelevation display wraps the curve display from _curveFac, so both factories are
        // used here.
        var ofType = new SuperEBelowLimitVerificationOutput(this.Curve.Mark, limit2(),
          this.LocationType(),
          _supereDisplay.Create(_curveFac.Create(Curve)));
        this.UpdateOutput(!IsSuperEBelowLimit, ofType);
      }
      else if (args.PropertyName == nameof(this.IsSameWithCompute) && _supereDisplay != null)
      {
        this.RemoveOutputOfType<UserDefineRunoutLengthVerificationOutput>();
        var ofType = new UserDefineRunoutLengthVerificationOutput(Curve, _curveFac);
          this.UpdateOutput(!IsSameWithCompute, ofType);
      }
      else if (args.PropertyName == nameof(this.IsSuperEValid) && _supereDisplay != null)
      {
        this.RemoveOutputOfType<SuperEValidVerification>();
        var ofType = new SuperEValidVerification(Curve, _supereDisplay.Create(_curveFac.Create(Curve)));
        this.UpdateOutput(!IsSuperEValid, ofType);
      }
    }

    /// <summary>
    /// Warning that the crossfall, not the lower superelevation, is applied on the curve's inside.
    /// It carries no suggested action text.
    /// </summary>
    class SuperEValidVerification : CurveSpecificVerification
    {
      public SuperEValidVerification(HorzCurveEngine curve, IEntityDisplay display) : 
        base(curve, $"Superelevation rate at {curve.Mark} is lower than the crossfall rate on the incoming line; " +
          "crossfall rate is used instead on inside of the curve.", VerificationOutput.Level.Warning,
          display, string.Empty)
      {
      }
    }
  }
}
