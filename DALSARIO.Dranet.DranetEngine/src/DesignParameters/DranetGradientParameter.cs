/*
 * Steps a set of drains' gradients, held as fractions 1/N, by lowering N by SizeInverse on each
 * adjustment. Initialization must run first: it gives each drain not marked FixGradient a minimum
 * gradient and records all gradients in OriginalGradient for ResetToOriginal.
 * AdjustDesignParameter and CanContinue pass the drain list and a fixed-gradient predicate to
 * DesignParamHelpers, which applies the step and the stop test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.NodeBranchCompute.DesignParameters;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Parameters;
using DALSARIO.Parameters.DraNet;

namespace DALSARIO.Dranet.DranetEngine.DesignParameters
{
    using Parameter = DALSARIO.Parameters.Parameter;

    public class DranetGradientParameter : IDranetDesignParameter, IDesignParameter<Sump, Drain>
    {
        #region Properties

        /// <summary>
        /// When null, Initialization uses MinInverse for every non-fixed drain instead of the
        /// per-type minimum gradients.
        /// </summary>
        public Parameter Param {get;set;}
        /// <summary>
        /// Step subtracted from each drain's inverse gradient (N in 1/N) per adjustment.
        /// </summary>
        public double SizeInverse { get; set; }
        public double MaxInverse { get; set; }
        public double MinInverse { get; set; }

        /// <summary>
        /// Filled only by Initialization and keyed with DranetEquality, so ResetToOriginal throws
        /// while it is null.
        /// </summary>
        public Dictionary<Drain, double> OriginalGradient { get; private set; }
        public List<Drain> BranchList { get; private set; }

        #endregion

        #region Constructors

        public DranetGradientParameter(params Drain[] sewers) : this(sewers.ToList()) { }

        /// <summary>
        /// Stores the caller's list itself, so later changes to that list also change BranchList.
        /// </summary>
        public DranetGradientParameter(List<Drain> sewers)
        {
            this.BranchList = sewers;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Example: a gradient of 1/200 with SizeInverse 10 becomes 1/(200 - 10) = 1/190, a steeper
        /// slope.
        /// </summary>
        public void AdjustDesignParameter()
        {
            DesignParamHelpers<Sump, Drain>
                .UpdateValues(BranchList,
                sw => sw.FixGradient || sw.FixGradientByFixInvertLevel, 
                sewer => sewer.Gradient = 1.0 / (1.0 / (sewer.Gradient) - SizeInverse));
        }

        /// <summary>
        /// Tests whether the inverse left after one more step stays below MaxInverse minus half a
        /// step; for example, with MaxInverse 500 and SizeInverse 10, a gradient of 1/200 gives 190
        /// &lt; 495.
        /// </summary>
        public bool CanContinue()
        {
            return DesignParamHelpers<Sump, Drain>
                .CanContinueCondition(
                BranchList,
                s => s.FixGradient || s.FixGradientByFixInvertLevel, 
                sewer => 1.0 / sewer.Gradient - SizeInverse < MaxInverse - ((SizeInverse / 2)));
        }


        public void ResetToOriginal()
        { BranchList.ForEach(sw => sw.Gradient = this.OriginalGradient[sw]); }


        public void Initialization(Boolean checkSecondaryConstraint)
        {
            if (Param != null)
            {
                // Drains flagged FixGradient keep their value. The type checks are exact, so a
                // subclass of a listed type falls through to MinInverse.
                foreach (Drain sewer in BranchList.Where(sew1 => !sew1.FixGradient))
                {
                    if ( sewer.GetType() == typeof(HalfRound)){ sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.HalfRound.MinGradient); }
                    else if (sewer.GetType() == typeof(BlockDrain)) { sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.Block.MinGradient); }
                    else if (sewer.GetType() == typeof(Box)) { sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.Box.MinGradient); }
                    else if (sewer.GetType() == typeof(UDrainStandard)) { sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.UDrainStandard.MinGradient); }
                    else if (sewer.GetType() == typeof(UDrainDWF)) { sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.UDrainDWF.MinGradient); }
                    else if (sewer.GetType() == typeof(BoxCulvert)) { sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.BoxCulvert.MinGradient); }
                    else if (sewer.GetType() == typeof(VShape)) { sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.VShape.MinGradient); }
                    else if (sewer.GetType() == typeof(Trapezoid)) { sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.Trapezoid.MinGradient); }
                    else if (sewer.GetType() == typeof(PipeCulvert)) { sewer.Gradient = 1.0 / (Param.DraNetDrainTypes.PipeCulvert.MinGradient); }
                    else { sewer.Gradient = 1.0 / (MinInverse); }

                }
                
                // Records the gradients of every drain, fixed ones included; ToDictionary throws
                // if two drains are equal under DranetEquality.
                this.OriginalGradient = this.BranchList.ToDictionary(s1 => s1, s1 => s1.Gradient, new DranetEquality());
            }
            else{
                BranchList.Where(sew1 => !sew1.FixGradient).ToList().ForEach(sew1 => sew1.Gradient = 1.0 / (MinInverse));
                this.OriginalGradient = this.BranchList.ToDictionary(s1 => s1, s1 => s1.Gradient, new DranetEquality());
            }
        }
        #endregion
    }
}
