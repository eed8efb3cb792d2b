/*
 * Checks one drain's dimensions, depths and invert levels against the design parameters and the
 * drain engine, and keeps a set of error outputs current. Private boolean checks name the drain,
 * design and master parameter paths they depend on. The constructor raises those three roots so
 * the checks run once at the start. OnMyPropertyChanged maps each check's name to
 * UpdateUniqueOutput calls, one per output kind, and builds a freshly converted engine drain for
 * the dimension, height and minimum-depth messages. The nested output classes only format the
 * message and suggestion for each kind of error.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DALSARIO.DraNet.Data.Compatibility;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.DraNet.Data.Verification.Drain
{
    public class DimensionVerification : VerificationBase
    {
        private readonly Parameters.Parameters _parameters;
        private readonly IEntityDisplayFactory<DraNet.Data.Drain> _displayFac;

        private DraNet.Data.Drain Drain { get; }

        private Design Design { get; }

        /// <summary>
        /// Read from the parameters on each access, unlike Design, which is taken once in the
        /// constructor.
        /// </summary>
        private DrainTypes.DrainTypes DrainType => _parameters.DrainTypes;

        private IMasterParameter MasterParameter { get; }

        public DimensionVerification(DraNet.Data.Drain drain, IMasterParameter masterParameter,
            Parameters.Parameters parameters, IEntityDisplayFactory<DraNet.Data.Drain> displayFac)
        {
            _parameters = parameters;
            Design = _parameters.Design;
            Drain = drain;
            MasterParameter = masterParameter;
            _displayFac = displayFac;

            // All fields must be set before these raises, because the raises trigger the dependent
            // checks, which read Drain, Design, _parameters and _displayFac.
            RaisePropertyChanged(nameof(MasterParameter));
            RaisePropertyChanged(nameof(Design));
            RaisePropertyChanged(nameof(Drain));
        }

        #region ObservableProperties

        [ObservableObject.Delegator(nameof(MasterParameter), nameof(IMasterParameter.IsUpdating))]
        private bool ParameterIsUpdating => MasterParameter.IsUpdating;

        /// <summary>
        /// Has no dependency attribute, so it is only evaluated when OnMyPropertyChanged reads it.
        /// A drain type ID missing from the parameter list passes. Otherwise at least one entry of
        /// that type must share the drain's part family name.
        /// </summary>
        private bool DrainPartFamilyNameExists
        {
            get
            {
                return !DrainType.AllDrainIDs.Contains(Drain.DrainType.ID) ||
                       DrainType[Drain.DrainType.ID].Count(dtt => dtt.PartFamilyName == Drain.PartFamilyName) > 0;
            }
        }

        /// <summary>
        /// True when the drain's type ID equals the type ID its dimension was made for.
        /// </summary>
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.DrainType))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.Dimension))]
        private bool DrainTypeIDConsistent => Drain.DrainType.ID == Drain.Dimension.DrainTypeID;

        /// <summary>
        /// Converts a new engine drain on every read, with end sumps that carry only the two nodes'
        /// ground levels in millimetres. Values read from separate accesses therefore come from
        /// separate conversions.
        /// </summary>
        private Dranet.DranetEngine.DrainInfo.Drain EngineDrain => ProjectConverter.Convert(Drain,
            new Dranet.DranetEngine.Sump {GroundLevel = Drain.From.GroundLevelMM},
            new Dranet.DranetEngine.Sump {GroundLevel = Drain.To.GroundLevelMM}, DrainType, _parameters);

        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateDimension))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.Dimension), nameof(Drain.Dimension.FlowAreaM2))]
        [ObservableObject.Delegator(nameof(Design), nameof(Design.IncludeWallHeight))]
        private bool IsIncorrect
        {
            get
            {
                // Dimensions being iterated, and half-round or block sections, are never reported;
                // only other fixed sections are checked by the engine.
                if (Drain.IterateDimension)
                    return false;

                if (Drain.Dimension is HalfRound || Drain.Dimension is Block)
                    return false;

                return !EngineDrain.IsDimensionOK();
            }
        }

        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateDimension))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.Dimension), "")]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.StartNodeDepth))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateStartIL))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.EndNodeDepth))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateEndIL))]
        private bool IsInconsistent
        {
            get
            {
                if (Drain.IterateDimension) return false;
                // Depth is in metres and is converted to millimetres to compare with MinH;
                // rounding to NDecimal places drops floating residue from the multiplication.
                // Example: a fixed start depth of 0.45 m gives 450, which is flagged when MinH is
                // 500. Each end is skipped while its invert level is iterated.
                if (!Drain.IterateStartIL && Math.Round(Drain.StartNodeDepth * 1000, NDecimal) < EngineDrain.MinH) return true;
                if (!Drain.IterateEndIL && Math.Round(Drain.EndNodeDepth * 1000, NDecimal) < EngineDrain.MinH) return true;
                // A freeboard equal to or above the section depth also counts, for example a
                // freeboard of 600 with a depth of 600.
                if (Drain.Dimension.FreeBoard >= Drain.Dimension.Depth) return true;
                return false;
            }
        }

        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.StartNodeDepth))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateStartIL))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.EndNodeDepth))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateEndIL))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.InverseGradient))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateGradient))]
        private bool IsProtrudingIL
        {
            get
            {
                // Applies only when the gradient and the start level are fixed and the end level
                // is iterated. The end invert level is projected as the start level minus Length /
                // InverseGradient. For example, 10500 − 300 = 10200 against an end ground level of
                // 10000 is protruding.
                return !Drain.IterateGradient && !Drain.IterateStartIL && Drain.IterateEndIL &&
                       Drain.StartInvertLevelMM - Drain.Length / Drain.InverseGradient > Drain.EndNode.GroundLevelMM;
            }
        }

        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.StartNodeDepth))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateStartIL))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.EndNodeDepth))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.IterateEndIL))]
        [ObservableObject.Delegator(nameof(Drain), nameof(Drain.DrainType))]
        private (bool, bool) IsLessThanMinDepth
        {
            get
            {
                // Only pipe and box culverts are checked. Item1 is the violation, and Item2 is
                // true when the start node was checked and false for the end node. A fixed start
                // level is checked first and returns at once, so the end node is checked only
                // while the start level is iterated.
                if (Drain.DrainType.ID == DrainTypes.DrainTypes.ID.PipeCulvert || Drain.DrainType.ID == DrainTypes.DrainTypes.ID.BoxCulvert)
                {
                    if (!Drain.IterateStartIL)
                    {
                        // The limit in millimetres is the ground level minus the cover (metres
                        // times 1000), the wall thickness and the depth. For example, 10000 − 600
                        // − 50 − 600 = 8750, so an invert level of 9000 is a violation.
                        var minDepth = Drain.StartNode.GroundLevelMM - _parameters.Design.Culvert.MinCover * 1000 -
                                Drain.Dimension.MaterialThickness - Drain.Dimension.Depth;
                        return (Drain.StartInvertLevelMM > minDepth, true);
                    }

                    if (!Drain.IterateEndIL)
                    {
                        var minDepth = Drain.EndNode.GroundLevelMM - _parameters.Design.Culvert.MinCover * 1000 -
                                Drain.Dimension.MaterialThickness - Drain.Dimension.Depth;
                        return (Drain.EndInvertLevelMM > minDepth, false);
                    }
                }

                return (false, false);
            }
        }

        /// <summary>
        /// Declared against IsInconsistent, so it is re-evaluated whenever that check changes; it
        /// repeats the freeboard test without the node depth tests.
        /// </summary>
        [ObservableObject.Delegator(nameof(IsInconsistent))]
        private bool FreeBoardError
        {
            get
            {
                if (Drain.IterateDimension) return false;
                if (Drain.Dimension.FreeBoard >= Drain.Dimension.Depth) return true;
                return false;
            }
        }

        /// <summary>
        /// Decimal places used when rounding node depths in millimetres before comparing them with
        /// MinH, here and in FixDrainHeightVerification.
        /// </summary>
        private static int NDecimal => 8;

        #endregion

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            switch (args.PropertyName)
            {
                // The three guarded cases share one block and run only when the part family name
                // resolves and the type IDs agree. Otherwise a change to those checks leaves all
                // four outputs as they were. A change to any one of the three refreshes all four
                // outputs.
                case nameof(IsIncorrect) when (DrainPartFamilyNameExists && DrainTypeIDConsistent):
                case nameof(IsInconsistent) when (DrainPartFamilyNameExists && DrainTypeIDConsistent):
                case nameof(IsProtrudingIL) when (DrainPartFamilyNameExists && DrainTypeIDConsistent):
                    UpdateUniqueOutput<FixDrainDimensionVerification>(IsIncorrect,
                        new FixDrainDimensionVerification(Drain, EngineDrain, Design, _displayFac.Create(Drain)));
                    UpdateUniqueOutput<FixDrainHeightVerification>(IsInconsistent,
                        new FixDrainHeightVerification(Drain, EngineDrain, _displayFac.Create(Drain)));
                    UpdateUniqueOutput<ProtrudingILVerification>(IsProtrudingIL,
                        new ProtrudingILVerification(Drain, _displayFac.Create(Drain)));
                    // IsLessThanMinDepth is recomputed on every read here, each time from the
                    // drain's current state.
                    if (IsLessThanMinDepth.Item1)
                    {
                        var node = IsLessThanMinDepth.Item2 ? Drain.StartNode : Drain.EndNode;
                        // Repeats the limit from IsLessThanMinDepth so it can be shown; dividing
                        // by 1000 turns millimetres into metres for the suggestion.
                        var minDepth = IsLessThanMinDepth.Item2
                            ? Drain.StartNode.GroundLevelMM - _parameters.Design.Culvert.MinCover * 1000 -
                              Drain.Dimension.MaterialThickness - Drain.Dimension.Depth
                            : Drain.EndNode.GroundLevelMM - _parameters.Design.Culvert.MinCover * 1000 -
                              Drain.Dimension.MaterialThickness - Drain.Dimension.Depth;
                        string msg = $"The IL of Node [{node.Mark}] in Drain[{Drain.Mark}] is smaller than the Minimum Depth.";
                        string s = $"Make sure the IL is not smaller Minimum Depth({minDepth/1000:N3}m) = " +
                                   $"Ground Level({node.GroundLevel:N3}m) - " +
                                   $"Min Cover of Culvert({_parameters.Design.Culvert.MinCover}m) - " +
                                   $"Thickness({Drain.Dimension.MaterialThickness/1000}m) - Diameter({Drain.Dimension.Depth/1000}m)";

                        UpdateUniqueOutput<LessThanMinDepthVerification>(IsLessThanMinDepth.Item1,
                            new LessThanMinDepthVerification(Drain, _displayFac.Create(Drain), msg, s));
                    }
                    else
                    {
                        // With no violation, a blank output of the same kind is passed along with
                        // false.
                        UpdateUniqueOutput<LessThanMinDepthVerification>(IsLessThanMinDepth.Item1,
                            new LessThanMinDepthVerification(Drain, _displayFac.Create(Drain)));
                    }
                    break;
                case nameof(FreeBoardError):
                    UpdateUniqueOutput<FreeBoardVerification>(FreeBoardError,
                        new FreeBoardVerification(Drain.Dimension, _displayFac.Create(Drain)));
                    break;
                // Reported when the IDs differ, hence the negation.
                case nameof(DrainTypeIDConsistent):
                    UpdateUniqueOutput<DrainTypeIDConsistentVerification>(!DrainTypeIDConsistent,
                        new DrainTypeIDConsistentVerification(Drain, _displayFac.Create(Drain)));
                    break;
                // Checked only once the master parameter has finished updating; a raise while it
                // is still updating is ignored.
                case nameof(ParameterIsUpdating) when (!ParameterIsUpdating):
                    UpdateUniqueOutput<MissingPartFamilyName>(!DrainPartFamilyNameExists, new MissingPartFamilyName(Drain, _displayFac.Create(Drain)));
                    break;
            }
        }

        private class FixDrainDimensionVerification : VerificationOutput
        {
            /// <summary>
            /// The suggestion lists the cover in metres and the wall thickness and engine height
            /// converted from millimetres, against the fixed start node depth.
            /// </summary>
            public FixDrainDimensionVerification(DraNet.Data.Drain drain, Dranet.DranetEngine.DrainInfo.Drain drainEngine, Design design, IEntityDisplay display) : base(
                "Fixed drain dimensions do not allow for any water flow. Cover+thickness+diameter>depth?",
                Level.Error, display, $"Start node: {design.Culvert.MinCover}+{drain.Dimension.MaterialThickness/1000}+{drainEngine.HeightDimension/1000}>{drain.StartNodeDepth}m ?")
            {}
        }

        internal class ProtrudingILVerification : VerificationOutput
        {
            public ProtrudingILVerification(DraNet.Data.Drain drain, IEntityDisplay display) : base(
                $"At drain {drain.Mark}, the iterated the end sump [{drain.EndNode.Mark}] is having an IL value which is is higher than the GL {drain.EndNode.GroundLevel:N2}",
                Level.Error, display, $"Either increase the Start Node IL or the steepness of gradient, or set Gradient/StartNode to Iterate Yes")
            { }
        }

        internal class LessThanMinDepthVerification : VerificationOutput
        {
            /// <summary>
            /// Both texts default to empty, and OnMyPropertyChanged uses these defaults when no
            /// violation is found.
            /// </summary>
            public LessThanMinDepthVerification(DraNet.Data.Drain drain, IEntityDisplay display,
                string msg = "", string suggestion = "") : base(
                msg, Level.Error, display, suggestion)
            {
            }
        }
        
        private class FreeBoardVerification : VerificationOutput
        {
            public FreeBoardVerification(DimensionsBase dimension, IEntityDisplay display) : base(
                $"Freeboard @ {dimension.FreeBoard} mm is higher than the internal height dimension @ {dimension.Depth} mm",
                Level.Error, display, "Change either the Freeboard or the appropriate dimension")
            {}
        }

        private class FixDrainHeightVerification : VerificationOutput
        {
            /// <summary>
            /// Tests the start node first, with the same rounding as IsInconsistent, then the end
            /// node. Returns an empty suggestion when neither is too shallow, for example when only
            /// the freeboard test failed.
            /// </summary>
            private static string GetInconsistentInfo(DraNet.Data.Drain drain, Dranet.DranetEngine.DrainInfo.Drain drainEngine)
            {
                if (Math.Round(drain.StartNodeDepth * 1000, NDecimal) < drainEngine.MinH)
                {
                    return $"At drain {drain.Mark} sump {drain.StartNode.Mark}, the GL is {drain.StartNode.GroundLevel:N2} m, " +
                           $"the IL is {drain.StartInvertLevel:N2} m, but the min depth required is {drainEngine.MinH/1000:N2} m";
                }
                else if (Math.Round(drain.EndNodeDepth * 1000, NDecimal) < drainEngine.MinH)
                {
                    return $"At drain {drain.Mark} sump {drain.EndNode.Mark}, the GL is {drain.EndNode.GroundLevel:N2} m, " +
                           $"the IL is {drain.EndInvertLevel:N2} m, but the min depth required is {drainEngine.MinH/1000:N2} m";
                }
                return String.Empty;
            }
            public FixDrainHeightVerification(DraNet.Data.Drain drain,
                Dranet.DranetEngine.DrainInfo.Drain drainEngine, IEntityDisplay display) : base(
                "Fixed drain height is larger than fixed depth of connected node.",
                Level.Error, display, GetInconsistentInfo(drain, drainEngine))
            {}
        }

        private class MissingPartFamilyName : VerificationOutput
        {
            public MissingPartFamilyName(DraNet.Data.Drain drain, IEntityDisplay display) : base(
                $"Drain {drain.Mark} category type {drain.PartFamilyName} doesn't map to existing category type in Parameter",
                Level.Error, display, $" Either delete and reinput the drain, or go to Parameter->Drain types-> {drain.DrainType.ID}, and add in {drain.PartFamilyName} Categories ")
            {}
        }

        private class DrainTypeIDConsistentVerification : VerificationOutput
        {
            public DrainTypeIDConsistentVerification(DraNet.Data.Drain drain, IEntityDisplay display) :
                base($"Drain {drain.Mark} Drain Type ID {drain.DrainType.ID} is not the same as Dimension type {drain.Dimension.DrainTypeID}",
                    Level.Error, display,
                    $"Please reset/toggle the Drain Type at Spread input for Drain {drain.Mark} to fix this inconsistency")
            {}
        }
    }
}
