/*
 * Holds the shared search for one drain over an ordered list of candidate cross-sections.
 * Initialize stores the drain, computes an admissible index range from depth limits and Manning
 * capacity checks, sets CurrIndex to that range's lower end and builds an Iterator over that
 * single range. Iterate and CanContinue then hand the current index to the iterator, and
 * subclasses copy the chosen entry onto the drain. Initialize must precede Update, Iterate and
 * CanContinue, because they read AdmissibleIndexes and IterationMachine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.DrainVarDim;
using DALSARIO.NodeBranchCompute.Iteration;

namespace DALSARIO.Dranet.DranetEngine.IterationRules2
{
    /// <summary>
    /// The velocity limits are used only by the secondary check in IsDimensionOK. IncludeWallHeight
    /// matters only for a drain that is neither closed-cover nor open-end.
    /// </summary>
    public struct DrainRuleParams
    {
        public bool IncludeWallHeight { get; }
        public double MaxVelocitySI { get; }
        public double MinVelocitySI { get; }

        public DrainRuleParams(bool includeWallHeight, double maxVelocitySi, double minVelocity)
        {
            IncludeWallHeight = includeWallHeight;
            MaxVelocitySI = maxVelocitySi;
            MinVelocitySI = minVelocity;
        }
    }
    public abstract class DrainRules<T> : IDrainRules where T : IDrainVarDim
    {
        private readonly DrainRuleParams _drainRelatedParams;
        /// <summary>
        /// This is the third argument of every IntIterationRange built here, and the constructor
        /// sets it to 1.
        /// </summary>
        public int Size { get; set; }
        public List<T> DiscreteDim { get; set; }

        public int CurrIndex { get; protected set; }

        protected DrainRules(List<T> discreteDim, DrainRuleParams drainRelatedParams)
        {
            DiscreteDim = discreteDim;
            Size = 1;
            _drainRelatedParams = drainRelatedParams;
        }

        public IntIterationRange AdmissibleIndexes { get; private set; }

        /// <summary>
        /// This is a linear scan. With duplicate entries the first match wins, and -1 means no
        /// entry equals the drain's size.
        /// </summary>
        public int GetIndex(Drain drain)
        {
            for (var index = 0; index < DiscreteDim.Count; index++)
            {
                if (SameDimension(DiscreteDim[index], drain))
                {
                    return index;
                }
            }
            return -1;
        }

        protected abstract bool SameDimension(T discreteDim, Drain drain);

        public virtual bool Update(Drain drain, int currIndex)
        {
            // Min is inclusive and Max is exclusive. For a range built as (4, 2, Size), indexes 2
            // and 3 pass.
            if (currIndex < AdmissibleIndexes.Min || currIndex >= AdmissibleIndexes.Max)
            {
                return false;
            }
            return true;
        }

        public Drain DrainOriginal { get; private set; }
        private Iterator<double> IterationMachine { get; set; }

        private void SetAdmissableRange(bool checkSecondaryConstraint)
        {
            AdmissibleIndexes = ComputeAdmissibleRange(checkSecondaryConstraint);
            CurrIndex = AdmissibleIndexes.Min;

        }

        private bool HasFreeHDimension()
        {
            // The closed-cover test comes first, so a drain that is both closed-cover and open-end
            // has no free height.
            if (DrainOriginal is ICloseCoverDrain)
            {
                return false;
            }
            if (DrainOriginal is IOpenEndDrain)
            {
                return true;
            }
            return _drainRelatedParams.IncludeWallHeight;
        }
        /// <summary>
        /// Ranges are built as (upper, lower, Size), and Update treats the upper end as exclusive.
        /// With free height the range runs from 0 to the first too-deep index. Otherwise it starts
        /// at the first hydraulically adequate entry ii: with Count 10 and index0 4, ii = 2 gives
        /// [2,4), while ii = 6 drops the depth cap and gives [6,10). When nothing is adequate, only
        /// the last entry is allowed.
        /// </summary>
        private IntIterationRange ComputeAdmissibleRange(bool checkSecondaryConstraint)
        {
            var index0 = ComputeMaxIndex();
            if (HasFreeHDimension())
            {
                return new IntIterationRange(index0, 0, Size);
            }
            for (int ii = 0; ii < DiscreteDim.Count; ii++)
            {
                if (IsDimensionOK(DiscreteDim[ii], checkSecondaryConstraint))
                {
                    if (ii >= index0)
                    {
                        //forcing the found dimension to respect the drain configure
                        return new IntIterationRange(DiscreteDim.Count, ii, Size);
                    }
                    return new IntIterationRange(index0, ii, Size);
                }
            }
            return new IntIterationRange(DiscreteDim.Count, DiscreteDim.Count - 1, Size);
        }

        private bool IsDimensionOK(T dimension, bool checkSecondaryConstraint)
        {
            // A^5/P^2 equals (A·R^(2/3))³ and A^2/P^2 equals (R^(2/3))³, so both sides of each
            // test compare cubed Manning terms.
            var area5 = Math.Pow(dimension.AreaM2(), 5) / Math.Pow(dimension.PerimeterM(), 2);
            var area2 = Math.Pow(dimension.AreaM2(), 2) / Math.Pow(dimension.PerimeterM(), 2);
            bool satisfied = area5 > A5P2(DrainOriginal);
            if (!satisfied)
            {
                return false;
            }
            if (checkSecondaryConstraint == false)
            {
                return true;
            }
            // R² must lie below the maximum-velocity threshold, taken with MinGradient, and above
            // the minimum-velocity threshold, taken with MaxGradient. Both thresholds use
            // 1/Gradient instead when FixGradient is set.
            var secondaryCheck = area2 < A2P2(DrainOriginal, _drainRelatedParams.MaxVelocitySI, DrainOriginal.DrainConfig.MinGradient)
                                 && area2 > A2P2(DrainOriginal, _drainRelatedParams.MinVelocitySI, DrainOriginal.DrainConfig.MaxGradient);
            return secondaryCheck;
        }

        /// <summary>
        /// The depth cap comes from the ends whose invert level is not iterated, taking the smaller
        /// when both are fixed. When both ends iterate, double.MaxValue applies and ComputeMaxIndex
        /// returns Count.
        /// </summary>
        private double MaxDeprh()
        {
            var hasDepthAtBothSides = (!DrainOriginal.StartNodeIL.Iterate && !DrainOriginal.EndNodeIL.Iterate);
            if (hasDepthAtBothSides)
            {
                return Math.Min(DrainOriginal.StartNodeDepth, DrainOriginal.EndNodeDepth);
            }
            if (!DrainOriginal.StartNodeIL.Iterate && DrainOriginal.EndNodeIL.Iterate)
            {
                return DrainOriginal.StartNodeDepth;
            }
            if (!DrainOriginal.EndNodeIL.Iterate && DrainOriginal.StartNodeIL.Iterate)
            {
                return DrainOriginal.EndNodeDepth;
            }
            return double.MaxValue;
        }
        /// <summary>
        /// The scan stops at the first entry whose MinH exceeds the cap. Later entries are
        /// therefore excluded even if they are shallower, so the result depends on list order.
        /// </summary>
        private int ComputeMaxIndex()
        {
            var maxDepth = MaxDeprh();
            for (var index = 0; index < DiscreteDim.Count; index++)
            {
                if (DiscreteDim[index].MinH > maxDepth)
                {
                    return index;
                }
            }
            return DiscreteDim.Count;
        }

        private static double A5P2(Drain drainOriginal)
        {
            // hydraulicRadius is fixed at 1.0, so it leaves the product unchanged.
            var hydraulicRadius = 1.0 ;
            var tmp = (drainOriginal.Properties.ManningCoefficient(drainOriginal) ) * hydraulicRadius * drainOriginal.PeakFlowM3s;
            // Dividing by sqrt(1/p) multiplies by sqrt(p). With n = 0.015, Q = 0.1 and p = 100,
            // the value is (0.015·0.1·10)³ = 3.375e-6.
            var pow0_5 = drainOriginal.FixGradient ? 1 / drainOriginal.Gradient : drainOriginal.DrainConfig.MaxGradient;
            var pow0_5b = Math.Sqrt(1 / pow0_5);
            return Math.Pow(tmp / pow0_5b, 3.0);
        }
        private static double A2P2(Drain drain, double velocity, double configGradient)
        {
            var tmp = (drain.Properties.ManningCoefficient(drain) ) * velocity;
            var pow0_5 = drain.FixGradient ? 1 / drain.Gradient : configGradient;
            var pow0_5b = Math.Sqrt(1 / pow0_5);
            return Math.Pow(tmp / pow0_5b, 3.0);
        }
        /// <summary>
        /// A new list is built on each read. It holds only the index range, so the iterator
        /// searches a single value.
        /// </summary>
        private List<IIterationRange<double>> Iterators =>
            new List<IIterationRange<double>>() { AdmissibleIndexes };

        public virtual void Initialize(Drain drain, bool checkSecondaryConstraint)
        {
            DrainOriginal = drain;
            SetAdmissableRange(checkSecondaryConstraint);
            // CurrValues is read after SetAdmissableRange, so the iterator starts from the range's
            // lower end.
            IterationMachine = new Iterator<double>(Iterators, CurrValues(drain));
        }

        /// <summary>
        /// This does not change CurrIndex. Each subclass reads slot 0 of the result and stores it.
        /// </summary>
        public virtual List<double> Iterate(Drain drain)
        {
            return IterationMachine.Iterate(CurrValues(drain));
        }

        public virtual bool CanContinue(Drain drain)
        {
            return IterationMachine.CanContinue(CurrValues(drain));
        }

        /// <summary>
        /// The single iterated value is the current index, passed as a double.
        /// </summary>
        public virtual List<double> CurrValues(Drain drain)
        {
            return new List<double> { CurrIndex };
        }
    }
}
