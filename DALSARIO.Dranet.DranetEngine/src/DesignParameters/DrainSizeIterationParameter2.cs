/*
 * Sizes drains by stepping each one through a table of standard dimensions for its exact type.
 * FillDimensions builds one table from DimensionParameter for each drain type in BranchList.
 * GenRulesPerDrain then pairs every drain with a rules object built over its type's table and the
 * shared rule parameters. AdjustDesignParameter advances the active drains through their rules,
 * and CanContinue passes the fixed, OK and exhausted tests to the shared helper. Initialization
 * must run before either of these, because DrainWithRules is only created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DrainTypes = DALSARIO.Parameters.DraNet.Drain.DrainTypes;
using DALSARIO.NodeBranchCompute.DesignParameters;
using DALSARIO.Dranet.DranetEngine.GenDimensionTable;
using DALSARIO.Dranet.DranetEngine.IterationRules2;
using DALSARIO.Dranet.DranetEngine;

namespace DALSARIO.Dranet.DranetEngine.DesignParameters
{
  /// <summary>
  /// Steps each non-fixed drain through its type's table of standard dimensions under per-type
  /// rules until the drain is fixed, marked OK, or its rules can go no further.
  /// </summary>
  public class DrainSizeIterationParameter2 : IDranetDesignParameter
  {
    /// <summary>
    /// Passed unchanged to every rules object that GetDrainRules builds, so all drain types share
    /// the same rule settings.
    /// </summary>
    private readonly DrainRuleParams _drainRuleParams;
    /// <summary>
    /// Kept from construction so that ResetToOriginal can rebuild with the same flag.
    /// </summary>
    readonly bool _checkSecondaryConstraint;
    #region Constructor
    public double Tolerance { get; } = 0.00000001;

    public DrainTypes DimensionParameter { get; set; }

    public DrainDesignConstraint Constraint { get; set; }

    /// <summary>
    /// The constructor only stores its arguments; tables and rules do not exist until
    /// Initialization is called.
    /// </summary>
    public DrainSizeIterationParameter2(List<Drain> brList, DrainTypes dimensionParam, DrainRuleParams drainRuleParams, bool checkSecondaryConstraint)
    {
      BranchList = brList;
      DimensionParameter = dimensionParam;
      _drainRuleParams = drainRuleParams;
      _checkSecondaryConstraint = checkSecondaryConstraint;
    }
    #endregion

    #region "Methods"

    /// <summary>
    /// Keyed by exact runtime type. It holds one generated list per drain type found in BranchList
    /// when FillDimensions last ran.
    /// </summary>
    Dictionary<Type, List<IDrainVarDim>> DimensionTable { get; set; }

    /// <summary>
    /// A drain that appears twice in BranchList, judged by its equality, makes Dictionary.Add throw
    /// while the rules are being built.
    /// </summary>
    Dictionary<Drain, IDrainRules> DrainWithRules { get; set; }

    #region IDesignParameter Members

    public List<Drain> BranchList
    {
      get;
      private set;
    }

    /// <summary>
    /// The tables must be built before the rules, because GetDrainRules looks them up by drain
    /// type.
    /// </summary>
    public void Initialization(bool checkSecondaryConstraint)
    {
      FillDimensions();
      GenRulesPerDrain(checkSecondaryConstraint);
    }

    private void GenRulesPerDrain(bool checkSecondaryConstraint)
    {
      DrainWithRules = new Dictionary<Drain, IDrainRules>();

      foreach (var drain in BranchList)
      {
        var rules = GetDrainRules(drain);

        // Rules are registered for fixed drains too, so AdjustDesignParameter and CanContinue can
        // index every drain; only non-fixed drains are initialized.
        DrainWithRules.Add(drain, rules);
        // Fixed drains keep their rules object uninitialized. The predicates in
        // AdjustDesignParameter and CanContinue test FixBranchSize first, so those rules are never
        // asked anything.
        if (drain.FixBranchSize == false)
        {
          rules.Initialize(drain, checkSecondaryConstraint);
        }
      }
    }

    /// <summary>
    /// Matches the exact runtime type, so subclasses do not match. Any type not listed throws.
    /// </summary>
    private IDrainRules GetDrainRules(Drain dr)
    {
      if (dr.GetType() == typeof(BlockDrain))
      {
        // The table lookup cannot miss here, because FillDimensions built an entry for every type
        // in BranchList. OfType keeps only entries of the matching dimension class and drops any
        // others.
        return new BlockDrainRules(DimensionTable[dr.GetType()].OfType<BlockDrainVarDim>().ToList(), _drainRuleParams);
      }
      if (dr.GetType() == typeof(Box))
      {
        return new BoxDrainRules(DimensionTable[dr.GetType()].OfType<BoxVarDim>().ToList(), _drainRuleParams);
      }
      if (dr.GetType() == typeof(UDrainStandard))
      {
        return new UDrainStandardRules(DimensionTable[dr.GetType()].OfType<UDrainStandardVarDim>().ToList(), _drainRuleParams);
      }
      if (dr.GetType() == typeof(UDrainDWF))
      {
        return new UDrainDWFRules(DimensionTable[dr.GetType()].OfType<UDrainDWFVarDim>().ToList(), _drainRuleParams);
      }
      if (dr.GetType() == typeof(BoxCulvert))
      {
        return new BoxCulvertRules(DimensionTable[dr.GetType()].OfType<BoxCulvertVarDim>().ToList(), _drainRuleParams);
      }
      if (dr.GetType() == typeof(HalfRound))
      {
        return new HalfRoundDrainRules(DimensionTable[dr.GetType()].OfType<HalfRoundVarDim>().ToList(), _drainRuleParams);
      }
      if (dr.GetType() == typeof(PipeCulvert))
      {
        return new PipeCulvertDrainRules(DimensionTable[dr.GetType()].OfType<PipeCulvertVarDim>().ToList(), _drainRuleParams);
      }
      if (dr.GetType() == typeof(Trapezoid))
      {
        return new TrapezoidDrainRules(DimensionTable[dr.GetType()].OfType<TrapezoidVarDim>().ToList(), _drainRuleParams);
      }
      // Fully qualified, so this matches the DrainInfo VShape class even if another VShape name is
      // in scope.
      if (dr.GetType() == typeof(DALSARIO.Dranet.DranetEngine.DrainInfo.VShape))
      {
        return new VShapeDrainRules(DimensionTable[dr.GetType()].OfType<VShapeVarDim>().ToList(), _drainRuleParams);
      }
      throw new NotImplementedException();
    }

    /// <summary>
    /// Replaces any earlier tables, so calling it again regenerates them from the current
    /// DimensionParameter settings.
    /// </summary>
    private void FillDimensions()
    {
      //Filling dimension table
      DimensionTable = new Dictionary<Type, List<IDrainVarDim>>();
      // Tables are built only for the drain types present in the branch list.
      var types = BranchList.Select(br => br.GetType()).Distinct();
      if (types.Contains(typeof(BlockDrain)))
      {
        // Block drains also take the R value and the H1 and W1 iteration ratios, besides the
        // dimensions and freeboard that most types use.
        BlockDrainDimTable dm = new BlockDrainDimTable(DimensionParameter.Block.Dimensions,
                                                        DimensionParameter.Block.R,
                                                        DimensionParameter.Block.FB,
                                                        DimensionParameter.Block.Iteration.H1Ratio,
                                                        DimensionParameter.Block.Iteration.W1Ratio);
        DimensionTable.Add(typeof(BlockDrain), dm.GenerateTable());
      }
      if (types.Contains(typeof(Box)))
      {
        BoxDimTable dm = new BoxDimTable(DimensionParameter.Box.Dimensions, DimensionParameter.Box.FB);
        DimensionTable.Add(typeof(Box), dm.GenerateTable());
      }
      if (types.Contains(typeof(SUDrain)))
      {
        SUDrainDimTable dm = new SUDrainDimTable(DimensionParameter.SuDrain.Dimensions, DimensionParameter.SuDrain.FB);
        DimensionTable.Add(typeof(SUDrain), dm.GenerateTable());
      }
      if (types.Contains(typeof(UDrainStandard)))
      {
        UDrainStandardDimTable dm = new UDrainStandardDimTable(DimensionParameter.UDrainStandard.Dimensions, DimensionParameter.UDrainStandard.FB);
        DimensionTable.Add(typeof(UDrainStandard), dm.GenerateTable());
      }
      if (types.Contains(typeof(UDrainDWF)))
      {
        UDrainDWFDimTable dm = new UDrainDWFDimTable(DimensionParameter.UDrainDWF.Dimensions, DimensionParameter.UDrainDWF.FB);
        DimensionTable.Add(typeof(UDrainDWF), dm.GenerateTable());
      }
      if (types.Contains(typeof(BoxCulvert)))
      {
        BoxCulvertDimTable dm = new BoxCulvertDimTable(DimensionParameter.BoxCulvert.Dimensions, DimensionParameter.BoxCulvert.FB);
        DimensionTable.Add(typeof(BoxCulvert), dm.GenerateTable());
      }
      if (types.Contains(typeof(HalfRound)))
      {
        // The argument order differs from the other tables: freeboard comes first, then the two
        // ratios, and the dimension list comes last.
        HalfRoundDimTable dm = new HalfRoundDimTable(DimensionParameter.HalfRound.FB,
                                                      DimensionParameter.HalfRound.Iteration.H1Ratio, DimensionParameter.HalfRound.Iteration.W1Ratio,
                                                      DimensionParameter.HalfRound.Dimensions);
        DimensionTable.Add(typeof(HalfRound), dm.GenerateTable());
      }
      if (types.Contains(typeof(PipeCulvert)))
      {
        PipeCulvertDimTable dm = new PipeCulvertDimTable(DimensionParameter.PipeCulvert.Dimensions, DimensionParameter.PipeCulvert.FB);
        DimensionTable.Add(typeof(PipeCulvert), dm.GenerateTable());
      }
      if (types.Contains(typeof(Trapezoid)))
      {
        TrapezoidDimTable dm = new TrapezoidDimTable(DimensionParameter.Trapezoid.Dimensions, DimensionParameter.Trapezoid.FB);
        DimensionTable.Add(typeof(Trapezoid), dm.GenerateTable());
      }
      if (types.Contains(typeof(DALSARIO.Dranet.DranetEngine.DrainInfo.VShape)))
      {
        VDimTable dm = new VDimTable(DimensionParameter.VShape.Dimensions, DimensionParameter.VShape.FB);
        DimensionTable.Add(typeof(DALSARIO.Dranet.DranetEngine.DrainInfo.VShape), dm.GenerateTable());
      }
    }

    /// <summary>
    /// The skip test uses short-circuit evaluation. A fixed drain is excluded before CanContinue is
    /// asked of its uninitialized rules, and an exhausted drain is excluded before its OK flag
    /// matters.
    /// </summary>
    public void AdjustDesignParameter()
    {
      // Iterates every drain except those that are fixed, marked OK, or whose rules can go no
      // further.
      DesignParamHelpers<Sump, Drain>.UpdateValues(DrainWithRules.Keys.ToList(),
        dr => dr.FixBranchSize || DrainWithRules[dr].CanContinue(dr) == false || dr.FixBranchSizeBecauseOK,
        drain => { DrainWithRules[drain].Iterate(drain); });
    }

    /// <summary>
    /// Here the exhausted-rules test is passed as its own predicate, separate from the fixed or OK
    /// test. This differs from AdjustDesignParameter, which folds all three conditions into one
    /// skip test.
    /// </summary>
    public bool CanContinue()
    {
      return DesignParamHelpers<Sump, Drain>.CanContinueCondition(DrainWithRules.Keys.ToList(),
        dr => dr.FixBranchSize || dr.FixBranchSizeBecauseOK,
        dr => DrainWithRules[dr].CanContinue(dr) == false
        );
    }

    /// <summary>
    /// Rebuilds the tables and rules from scratch, which returns every drain's iteration to its
    /// starting state.
    /// </summary>
    public void ResetToOriginal()
    {
      // Uses the flag given to the constructor, not any different value passed to an earlier
      // Initialization call. The tables are therefore regenerated too, not only the rules.
      Initialization(_checkSecondaryConstraint);
    }
    #endregion
    #endregion
  }
}
