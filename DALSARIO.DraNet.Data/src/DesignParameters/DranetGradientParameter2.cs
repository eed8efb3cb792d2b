/*
 * Runs a stepwise search over the gradients of the drains in one branch. Gradients are held as
 * fractions, so the inverse is N in "1 in N". Initialization puts each drain not marked
 * FixGradient at its catalogue minimum gradient and snapshots every gradient in the list.
 * AdjustDesignParameter then steepens the drains by one unit of N per call, and CanContinue
 * reports when the steepest allowed step is reached. ResetToOriginal restores the snapshot, so
 * Initialization must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Dranet.DranetEngine.DesignParameters;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.NodeBranchCompute.DesignParameters;

namespace DALSARIO.DraNet.Data.DesignParameters
{
    using Drain = DALSARIO.Dranet.DranetEngine.DrainInfo.Drain;
    using static DALSARIO.DraNet.Data.DrainTypes.DrainTypes;
    public class DranetGradientParameter2 : IDranetDesignParameter, IDesignParameter<Sump, Drain>
    {
        public DrainTypes.DrainTypes DrainTypes { get; }
        /// <summary>
        /// Null until Initialization runs. Keys are compared with DranetEquality.
        /// </summary>
        public Dictionary<Drain, double> OriginalGradient { get; private set; }
        /// <summary>
        /// Holds the caller's list as given, so later changes to that list are seen here.
        /// </summary>
        public List<Drain> BranchList { get; private set; }

        /// <summary>
        /// The params overload copies the array into a new list.
        /// </summary>
        public DranetGradientParameter2(DrainTypes.DrainTypes drainTypes, params Drain[] drains) : this(drainTypes, drains.ToList())
        {
        }

        public DranetGradientParameter2(DrainTypes.DrainTypes drainTypes, List<Drain> drains)
        {
            BranchList = drains;
            DrainTypes = drainTypes;
        }

        public void AdjustDesignParameter()
        {
            // Uses the same fixed-gradient predicate as CanContinue.
            DesignParamHelpers<Sump, Drain>.UpdateValues(BranchList, sw => sw.FixGradient || sw.FixGradientByFixInvertLevel, sewer =>
            {
                // Lowers the inverse by one. For example, 1/200 becomes 1/(200 - 1) = 1/199.
                sewer.Gradient = 1 / (1 / sewer.Gradient - 1);
            });
        }

        /// <summary>
        /// With a MaxGradient of 50, a drain at 1 in 50 gives 49, which is below 49.5, so it is
        /// done. At 1 in 51 it gives 50, which is not below 49.5.
        /// </summary>
        public bool CanContinue()
        {
            // Drains with a fixed gradient, or a gradient fixed by invert level, are left out of
            // this check. A drain is done once the next step of 1 would take its inverse below
            // MaxGradient (held as 1 in N), with half a step of slack.
            return DesignParamHelpers<Sump, Drain>.CanContinueCondition(BranchList,
                s => s.FixGradient || s.FixGradientByFixInvertLevel,
                (drain) => 1 / drain.Gradient - 1 < drain.DrainConfig.MaxGradient - 0.5);
        }

        /// <summary>
        /// Throws NullReferenceException if Initialization has not run. Throws KeyNotFoundException
        /// for a drain added to BranchList after the snapshot.
        /// </summary>
        public void ResetToOriginal()
        {
            BranchList.ForEach(sw =>
            {
                sw.Gradient = OriginalGradient[sw];
            });
        }

        public void Initialization(bool checkSecondaryConstraint)
        {
            // Only FixGradient is filtered here, so drains fixed by invert level are still set to
            // their minimum.
            foreach (var drain in BranchList.Where(sew1 => !sew1.FixGradient))
            {
                // The match is on the exact runtime type, so a subclass of any listed type falls
                // through to the exception.
                if (drain.GetType() == typeof(HalfRound))
                {
                    // Single throws if no catalogue entry, or more than one, shares the drain's
                    // PartFamilyName.
                    var minGradient = DrainTypes.Dictionary[ID.HalfRound].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1 / minGradient;
                }
                else if (drain.GetType() == typeof(BlockDrain))
                {
                    var minGradient = DrainTypes.Dictionary[ID.Block].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1 / minGradient;
                }
                else if (drain.GetType() == typeof(Box))
                {
                    var minGradient = DrainTypes.Dictionary[ID.Box].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1.0 / minGradient;
                }
                else if (drain.GetType() == typeof(SUDrain))
                {
                    var minGradient = DrainTypes.Dictionary[ID.SUDrain].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1.0 / minGradient;
                }
                else if(drain.GetType() == typeof(UDrainStandard))
                {
                    var minGradient = DrainTypes.Dictionary[ID.UDrainStandard].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1 / minGradient;
                }
                else if (drain.GetType() == typeof(UDrainDWF))
                {
                    var minGradient = DrainTypes.Dictionary[ID.UDrainDWF].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1 / minGradient;
                }
                else if (drain.GetType() == typeof(BoxCulvert))
                {
                    var minGradient = DrainTypes.Dictionary[ID.BoxCulvert].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1 / minGradient;
                }
                else if (drain.GetType() == typeof(VShape))
                {
                    var minGradient = DrainTypes.Dictionary[ID.VShape].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1 / minGradient;
                }
                else if (drain.GetType() == typeof(Trapezoid))
                {
                    var minGradient = DrainTypes.Dictionary[ID.Trapezoid].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1 / minGradient;

                }

                else if (drain.GetType() == typeof(PipeCulvert))
                {
                    var minGradient = DrainTypes.Dictionary[ID.PipeCulvert].Where(dr => dr.PartFamilyName == drain.PartFamilyName).Single().MinGradient;
                    drain.Gradient = 1 / minGradient;
                }
                else
                {
                    // Drains earlier in the list have already been changed when this throws, and
                    // OriginalGradient keeps its previous value.
                    throw new NotImplementedException(drain.GetType().ToString() + " is not yet implemented");
                }
            }
            // The snapshot covers every drain, including fixed ones at their current gradient, so
            // ResetToOriginal can restore the whole list.
            OriginalGradient = BranchList.ToDictionary(s1 => s1, s1 => s1.Gradient, new DranetEquality());
        }
    }
}
