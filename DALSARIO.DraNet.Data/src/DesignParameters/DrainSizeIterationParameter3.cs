/*
 * Builds per-drain sizing rules from a list of drains and steps them during design iteration.
 * Initialization first fills DimensionTable with one list of candidate dimensions per drain. Each
 * list comes from the drain-type parameters picked by the drain's runtime type and part family. It
 * then builds DrainWithRules from those lists, so the two steps must run in that order because
 * each rule is given its drain's DimensionTable entry. AdjustDesignParameter and CanContinue pass
 * the drains to DesignParamHelpers with predicates built from the fixed-size flags and each rule's
 * own CanContinue, and ResetToOriginal runs the whole initialization again.
 */
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Dranet.DranetEngine.DesignParameters;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.Dranet.DranetEngine.GenDimensionTable;
using DALSARIO.Dranet.DranetEngine.IterationRules2;
using DALSARIO.DraNet.Data.Compatibility;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.NodeBranchCompute.DesignParameters;
using System;
using System.Collections.Generic;
using System.Linq;

using DrainParams = DALSARIO.Parameters.DraNet.Drain;

namespace DALSARIO.DraNet.Data.DesignParameters
{
    using Drain = DALSARIO.Dranet.DranetEngine.DrainInfo.Drain;
    public class DrainSizeIterationParameter3 : IDranetDesignParameter, IDesignParameter<Sump, Drain>
    {
        /// <summary>
        /// Source of the per-family drain type parameters that FillDimensions converts for each
        /// branch.
        /// </summary>
        public DrainTypes.DrainTypes DimensionParameter { get; }
        /// <summary>
        /// Its H1Ratio and W1Ratio are read only when building a half-round dimension table.
        /// </summary>
        public HalfRoundIteration HalfRoundIteration { get; }
        /// <summary>
        /// Its H1Ratio and W1Ratio are read only when building a block drain dimension table.
        /// </summary>
        public BlockIteration BlockIteration { get; }                                     
                
        #region Constructor
        public DrainSizeIterationParameter3(List<Drain> brList, DrainTypes.DrainTypes dimensionParam, HalfRoundIteration halfround, BlockIteration block, DrainRuleParams drainRuleParams, bool checkSecondaryConstraint)
        {                                                                                              
            HalfRoundIteration = halfround;
            BlockIteration = block;
            BranchList = brList;
            DimensionParameter = dimensionParam;
            _drainRuleParams = drainRuleParams;
            // Kept so ResetToOriginal can rerun Initialization with the flag given here, which can
            // differ from the one passed to an earlier Initialization call.
            _checkSecondaryConstraint = checkSecondaryConstraint;
        }

        
       
        /// <summary>
        /// Shared by every rules object built in GetDrainRules.
        /// </summary>
        private readonly DrainRuleParams _drainRuleParams;
        private readonly bool _checkSecondaryConstraint; 


       
        #region Dictionary Table

        /// <summary>
        /// Dictionary(branch,list(dimension table))
        /// Generate dimension table for drains in the brList, for each drain type
        /// </summary>
        private Dictionary<Drain, List<IDrainVarDim>> DimensionTable { get; set; }
        /// <summary>
        /// Null until Initialization runs; AdjustDesignParameter and CanContinue dereference it, so
        /// calling them first throws NullReferenceException.
        /// </summary>
        public Dictionary<Drain, IDrainRules> DrainWithRules { get; set; }
        #endregion

        #endregion

        #region IDranetDesignParameter implement

        /// <summary>
        /// The drains this parameter sizes; both dictionaries are keyed by its entries, so a drain
        /// listed twice makes Dictionary.Add throw ArgumentException during FillDimensions.
        /// </summary>
        public List<Drain> BranchList { get; }      
        
        #region IDesignParameter implement

        /// <summary>
        /// Fill the dimension tables from the drain type parameters
        /// Generate iteration rules for each drain
        /// </summary>
        public void Initialization(bool checkSecondaryConstraint)
        {
            // Must come before rule generation, because GetDrainRules indexes DimensionTable by
            // drain.
            FillDimensions();
            GenRulesPerDrain(checkSecondaryConstraint);
        }

        /// <summary>
        /// Generate iteration rules for each drain
        /// </summary>
        private void GenRulesPerDrain(bool checkSecondaryConstraint)
        {
            // Replaced rather than cleared, so a reset drops the rules built by any previous call.
            DrainWithRules = new Dictionary<Drain, IDrainRules>();
            foreach (var dr in BranchList)
            {             
                var rule = GetDrainRules(dr);
                DrainWithRules.Add(dr, rule);
                // Fixed-size drains still get an entry so every BranchList drain is a key, but
                // their rule is never initialized.
                if (!dr.FixBranchSize)
                    rule.Initialize(dr, checkSecondaryConstraint);
            }                                                         
        }

        /// <summary>
        /// Given the drain, generate its rule
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private IDrainRules GetDrainRules(Drain dr)
        {            
            // Matches the exact runtime type, unlike the is checks in FillDimensions, so a
            // subclass of these types reaches the NotImplementedException below. OfType keeps only
            // the entries of the matching var-dim type from the drain's table; for example, a
            // BlockDrain's list yields its BlockDrainVarDim items.
            if (dr.GetType() == typeof(BlockDrain)) return new BlockDrainRules(DimensionTable[dr].OfType<BlockDrainVarDim>().ToList(), _drainRuleParams);
            if (dr.GetType() == typeof(Box)) return new BoxDrainRules(DimensionTable[dr].OfType<BoxVarDim>().ToList(), _drainRuleParams);
            if (dr.GetType() == typeof(SUDrain)) return new SUDrainRules(DimensionTable[dr].OfType<SUDrainVarDim>().ToList(), _drainRuleParams);
            if (dr.GetType() == typeof(UDrainStandard)) return new UDrainStandardRules(DimensionTable[dr].OfType<UDrainStandardVarDim>().ToList(), _drainRuleParams);
            if (dr.GetType() == typeof(UDrainDWF)) return new UDrainDWFRules(DimensionTable[dr].OfType<UDrainDWFVarDim>().ToList(), _drainRuleParams);
            if (dr.GetType() == typeof(BoxCulvert)) return new BoxCulvertRules(DimensionTable[dr].OfType<BoxCulvertVarDim>().ToList(), _drainRuleParams);
            if (dr.GetType() == typeof(HalfRound)) return new HalfRoundDrainRules(DimensionTable[dr].OfType<HalfRoundVarDim>().ToList(), _drainRuleParams);           
            if (dr.GetType() == typeof(PipeCulvert)) return new PipeCulvertDrainRules(DimensionTable[dr].OfType<PipeCulvertVarDim>().ToList(), _drainRuleParams);
            if (dr.GetType() == typeof(Trapezoid)) return new TrapezoidDrainRules(DimensionTable[dr].OfType<TrapezoidVarDim>().ToList(), _drainRuleParams);
            if (dr.GetType() == typeof(VShape)) return new VShapeDrainRules(DimensionTable[dr].OfType<VShapeVarDim>().ToList(), _drainRuleParams);

            // Any other drain type stops initialization here.
            throw new NotImplementedException();
        }

        private void FillDimensions()
        {
            var converter = new DrainTypesConverter();
            // Rebuilt on each call, so repeated initialization starts from fresh tables.
            DimensionTable = new Dictionary<Drain, List<IDrainVarDim>>();
            foreach (var branch in BranchList)
            {
                // Each branch below assigns a concrete table and an unmatched type throws, so
                // GenerateTable is never called on null.
                DrainDimTable dimTable = null;
                if (branch is BlockDrain)
                {
                    // Parameters are looked up in DimensionParameter by the drain type ID plus the
                    // branch's PartFamilyName.
                    var blockdrain = converter.Convert<DrainParams.BlockDrain>(DrainTypes.DrainTypes.ID.Block, branch.PartFamilyName, DimensionParameter);
                    // Block tables also take the R and FB values and the BlockIteration ratios,
                    // while most other types take only Dimensions and FB.
                    dimTable = new BlockDrainDimTable(blockdrain.Dimensions, blockdrain.R, blockdrain.FB, BlockIteration.H1Ratio, BlockIteration.W1Ratio);
                }
                else if (branch is SUDrain)
                {
                    var sudrain = converter.Convert<DrainParams.SUDrain>(DrainTypes.DrainTypes.ID.SUDrain, branch.PartFamilyName, DimensionParameter);
                    dimTable = new SUDrainDimTable(sudrain.Dimensions, sudrain.FB);
                }
                else if (branch is UDrainStandard)
                {
                    var udrain = converter.Convert<DrainParams.UDrainStandard>(DrainTypes.DrainTypes.ID.UDrainStandard, branch.PartFamilyName, DimensionParameter);
                    dimTable = new UDrainStandardDimTable(udrain.Dimensions, udrain.FB);
                }
                else if (branch is UDrainDWF)
                {
                    var udrain = converter.Convert<DrainParams.UDrainDWF>(DrainTypes.DrainTypes.ID.UDrainDWF, branch.PartFamilyName, DimensionParameter);
                    dimTable = new UDrainDWFDimTable(udrain.Dimensions, udrain.FB);
                }
                else if (branch is Box)
                {
                    var b = converter.Convert<DrainParams.BoxDrain>(DrainTypes.DrainTypes.ID.Box, branch.PartFamilyName, DimensionParameter);
                    dimTable = new BoxDimTable(b.Dimensions, b.FB);
                }
                else if (branch is BoxCulvert)
                {
                    var bc = converter.Convert<DrainParams.BoxCulvertDrain>(DrainTypes.DrainTypes.ID.BoxCulvert, branch.PartFamilyName, DimensionParameter);
                    dimTable = new BoxCulvertDimTable(bc.Dimensions, bc.FB);
                }
                else if (branch is HalfRound)
                {
                    var halfround = converter.Convert<DrainParams.HalfRoundDrain>(DrainTypes.DrainTypes.ID.HalfRound, branch.PartFamilyName, DimensionParameter);
                    // Half-round passes FB first and Dimensions last, the reverse of the other
                    // constructors, and adds the HalfRoundIteration ratios.
                    dimTable = new HalfRoundDimTable(halfround.FB, HalfRoundIteration.H1Ratio, HalfRoundIteration.W1Ratio, halfround.Dimensions);
                }                
                else if (branch is PipeCulvert)
                {
                    var pipeCulvert = converter.Convert<DrainParams.PipeCulvertDrain>(DrainTypes.DrainTypes.ID.PipeCulvert, branch.PartFamilyName, DimensionParameter);
                    dimTable = new PipeCulvertDimTable(pipeCulvert.Dimensions, pipeCulvert.FB);
                }
                else if (branch is Trapezoid)
                {
                    var trap = converter.Convert<DrainParams.TrapezoidDrain>(DrainTypes.DrainTypes.ID.Trapezoid, branch.PartFamilyName, DimensionParameter);
                    dimTable = new TrapezoidDimTable(trap.Dimensions, trap.FB);
                }
                else if (branch is VShape)
                {
                    var vShape = converter.Convert<DrainParams.VShapeDrain>(DrainTypes.DrainTypes.ID.VShape, branch.PartFamilyName, DimensionParameter);
                    dimTable = new VDimTable(vShape.Dimensions, vShape.FB);
                }
                else
                    throw new NotImplementedException();
             
                // GenerateTable expands the parameter set into the candidate list that
                // GetDrainRules later filters by type.
                DimensionTable.Add(branch, dimTable.GenerateTable());
            }
        }

        /// <summary>
        /// Adjust the design parameter, given the designer's requirement.
        /// Generally, it is to adjust drain diameters or dimensions for each branch
        /// </summary>
        public void AdjustDesignParameter()
        => DesignParamHelpers<Sump,Drain>.UpdateValues(DrainWithRules.Keys.ToList(), dr => dr.FixBranchSize || !DrainWithRules[dr].CanContinue(dr) || dr.FixBranchSizeBecauseOK, drain =>
        {
            // The predicate given to UpdateValues is true for drains fixed by the user, fixed
            // because already OK, or whose rule reports it cannot continue. The action advances
            // one drain's rule by a single Iterate call. Short-circuiting means a fixed drain's
            // uninitialized rule is never asked CanContinue in the predicate.
            DrainWithRules[drain].Iterate(drain);
        });


        /// <summary>
        /// Judge if adjusting the design parameters can continue
        /// </summary>
        public bool CanContinue()
            => DesignParamHelpers<Sump, Drain>.CanContinueCondition(DrainWithRules.Keys.ToList(), dr => dr.FixBranchSize || dr.FixBranchSizeBecauseOK, dr => !DrainWithRules[dr].CanContinue(dr));

        /// <summary>
        /// Reset the design parameters to their initial values state
        /// </summary>
        public void ResetToOriginal() => Initialization(_checkSecondaryConstraint);

       
                
        /// <summary>
        /// A constant 1e-8, independent of the drains.
        /// </summary>
        public double Tolerance => 0.00000001;

        #endregion

        #endregion
    }
}
