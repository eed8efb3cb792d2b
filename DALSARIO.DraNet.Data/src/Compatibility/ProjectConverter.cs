/*
 * Translates between the project's stored drain model and the engine's DrainInfo objects used for
 * design computation. The static drain Convert gathers sump, rainfall and catchment data, then
 * picks an engine drain subclass by the runtime type of the stored dimension object. After that it
 * sets the fields every drain kind shares: gradient, freeboard, fix flags and Manning
 * coefficients. ConvertDimension works in the opposite direction, copying an engine drain's sizes
 * back into a dimension object of the matching type. Two further static overloads build the
 * engine's constraint set from design settings and a sump from a network node, scaling its levels
 * by 1000.
 */
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Dranet.DranetEngine.Materials;
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Networks.Data;
using DALSARIO.Parameters.DraNet;
using System;
using System.Collections.Generic;
using System.Linq;
using DrainInfo = DALSARIO.Dranet.DranetEngine.DrainInfo;

namespace DALSARIO.DraNet.Data.Compatibility
{
    public partial class ProjectConverter : ProjectConverterBase
    {
        /// <summary>
        /// Maps a parameter-side drain type enum to the first drain type registered under the
        /// matching ID in the given collection. Any enum value not listed here throws
        /// NotSupportedException.
        /// </summary>
        private DrainType GetDrainType(DALSARIO.Parameters.DraNet.Drain.DrainType type, DrainTypes.DrainTypes types)
        {
            switch (type)
            {
                case DALSARIO.Parameters.DraNet.Drain.DrainType.Block:
                    return types[DrainTypes.DrainTypes.ID.Block].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.Box:
                    return types[DrainTypes.DrainTypes.ID.Box].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.UDrainStandard:
                    return types[DrainTypes.DrainTypes.ID.UDrainStandard].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.UDrainDWF:
                    return types[DrainTypes.DrainTypes.ID.UDrainDWF].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.BoxCulvert:
                    return types[DrainTypes.DrainTypes.ID.BoxCulvert].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.HalfRound:
                    return types[DrainTypes.DrainTypes.ID.HalfRound].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.PipeCulvert:
                    return types[DrainTypes.DrainTypes.ID.PipeCulvert].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.Trapezoid:
                    return types[DrainTypes.DrainTypes.ID.Trapezoid].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.VShape:
                    return types[DrainTypes.DrainTypes.ID.VShape].First();
                case DALSARIO.Parameters.DraNet.Drain.DrainType.SUDrain:
                    return types[DrainTypes.DrainTypes.ID.SUDrain].First();
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Copies sizes computed by the engine back into a stored dimension object. The caller must
        /// pass a res whose concrete type matches the drain's kind, or the cast throws
        /// InvalidCastException. If the drain matches none of the tested types, res is left
        /// unchanged.
        /// </summary>
        public void ConvertDimension(DrainInfo.Drain drain, DimensionsBase res)
        {
            if (drain is DrainInfo.Box)
                ConvertBox((DrainInfo.Box)drain, (Box)res);
            if (drain is DrainInfo.SUDrain)
                ConvertSUDrain((DrainInfo.SUDrain)drain, (SUDrain)res);
            if (drain is DrainInfo.UDrainStandard)
                ConvertUDrainStandard((DrainInfo.UDrainStandard)drain, (UDrainStandard)res);
            // The Box, SUDrain and UDrainStandard tests above each run on their own. From here
            // down the tests form one else-if chain, so at most one of the remaining conversions
            // runs.
            if (drain is DrainInfo.UDrainDWF)
                ConvertUDrainDWF((DrainInfo.UDrainDWF)drain, (UDrainDWF)res);
            else if (drain is DrainInfo.BoxCulvert)
                ConvertBoxCulvert((DrainInfo.BoxCulvert)drain, (BoxCulvert)res);
            else if (drain is DrainInfo.BlockDrain)
                ConvertBlock((DrainInfo.BlockDrain)drain, (DrainDimensions.Block)res);
            else if (drain is DrainInfo.HalfRound)
                ConvertHalfRound((DrainInfo.HalfRound)drain, (DrainDimensions.HalfRound)res);
            else if (drain is DrainInfo.PipeCulvert)
                ConvertPipeCulvert((DrainInfo.PipeCulvert)drain, (DrainDimensions.PipeCulvert)res);
            else if (drain is DrainInfo.Trapezoid)
                ConvertTrapezoid((DrainInfo.Trapezoid)drain, (DrainDimensions.Trapezoid)res);
            else if (drain is DrainInfo.VShape)
                ConvertVShape((DrainInfo.VShape)drain, (DrainDimensions.VShape)res);
        }

        /// <summary>
        /// The engine names its sizes H and W, while the dimension object uses Height and Width.
        /// The wall-height flag and wall height are copied as they are.
        /// </summary>
        private void ConvertBox(DrainInfo.Box dim, Box res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.Height = dim.H;
            res.Width = dim.W;
            res.IncludeWallHeightInArea = dim.IncludeWallHeightInArea;
            res.WallHeight = dim.WallHeight;
        }

        /// <summary>
        /// Performs the same mapping as ConvertBox and also copies the cantilever value.
        /// </summary>
        private void ConvertSUDrain(DrainInfo.SUDrain dim, SUDrain res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.Height = dim.H;
            res.Width = dim.W;
            res.IncludeWallHeightInArea = dim.IncludeWallHeightInArea;
            res.WallHeight = dim.WallHeight;
            res.Cantilever = dim.Cantilever;
        }

        /// <summary>
        /// Performs the same mapping as ConvertBox and also copies td.
        /// </summary>
        private void ConvertUDrainStandard(DrainInfo.UDrainStandard dim, UDrainStandard res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.Height = dim.H;
            res.Width = dim.W;
            res.IncludeWallHeightInArea = dim.IncludeWallHeightInArea;
            res.WallHeight = dim.WallHeight;
            res.td = dim.td;
        }

        /// <summary>
        /// Performs the same mapping as ConvertUDrainStandard and also copies e and c.
        /// </summary>
        private void ConvertUDrainDWF(DrainInfo.UDrainDWF dim, UDrainDWF res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.Height = dim.H;
            res.Width = dim.W;
            res.IncludeWallHeightInArea = dim.IncludeWallHeightInArea;
            res.WallHeight = dim.WallHeight;
            res.td = dim.td;
            res.e = dim.e;
            res.c = dim.c;
        }

        /// <summary>
        /// The engine's D becomes Height and W becomes InnerWidth. Opening count and material
        /// thickness are passed to the engine drain in Convert, but they are not written back here.
        /// </summary>
        private void ConvertBoxCulvert(DrainInfo.BoxCulvert dim, BoxCulvert res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.Height = dim.D;
            res.InnerWidth = dim.W;
        }

        /// <summary>
        /// All five block sizes use the same names on both sides. H1 is read back from the engine
        /// even though Convert supplies only an H1 ratio.
        /// </summary>
        private void ConvertBlock(DrainInfo.BlockDrain dim, DrainDimensions.Block res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.H1 = dim.H1;
            res.H2 = dim.H2;
            res.R = dim.R;
            res.W1 = dim.W1;
            res.W2 = dim.W2;
        }

        private void ConvertHalfRound(DrainInfo.HalfRound dim, DrainDimensions.HalfRound res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.H1 = dim.H1;
            res.W1 = dim.W1;
            res.W2 = dim.W2;
        }

        /// <summary>
        /// A pipe culvert has only one size to copy besides freeboard.
        /// </summary>
        private void ConvertPipeCulvert(DrainInfo.PipeCulvert dim, DrainDimensions.PipeCulvert res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.InnerDiameter = dim.InnerDiameter;
        }

        /// <summary>
        /// Trapezoid and VShape map their sizes the same way, with the engine's H stored as Height.
        /// </summary>
        private void ConvertTrapezoid(DrainInfo.Trapezoid dim, DrainDimensions.Trapezoid res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.W1 = dim.W1;
            res.W2 = dim.W2;
            res.Height = dim.H;
        }

        private void ConvertVShape(DrainInfo.VShape dim, DrainDimensions.VShape res)
        {
            res.FreeBoard = dim.FreeBoard;
            res.W1 = dim.W1;
            res.W2 = dim.W2;
            res.Height = dim.H;
        }

        /// <summary>
        /// Builds one engine drain between two sumps. The input drain is changed when it has no
        /// drain type, because a default is assigned to it. The individual constraint built here is
        /// read only by the box culvert and pipe culvert branches, for minimum cover.
        /// </summary>
        public static DrainInfo.Drain Convert(DraNet.Data.Drain drain, Sump from, Sump to, DrainTypes.DrainTypes drainTypes, Parameters.Parameters parameters)
        {
            // The default is the second entry of AllDrainTypes, because Skip(1) passes over the
            // first.
            if (drain.DrainType == null)
                drain.DrainType = drainTypes.AllDrainTypes.Skip(1).First();
            DrainDesignConstraint constraint = drain.CreateIndividualConstraint(parameters.Design);
            var converter = new DrainTypesConverter();
            // Each end carries its own flag for iterating the invert level, together with the
            // stored invert level in MM.
            var fromInfo = new DrainInfo.Drain.SumpInfo(from, new InvertLevelIterateConfig(drain.IterateStartIL, drain.StartInvertLevelMM));
            var toInfo = new DrainInfo.Drain.SumpInfo(to, new InvertLevelIterateConfig(drain.IterateEndIL, drain.EndInvertLevelMM));
            // Intensity is either the user's value or comes from an IDF calculator built from the
            // project parameters, depending on IsUserDefined.
            var rainfallIntensity = new DrainInfo.Drain.RainfallIntensity(
                drain.RainfallIntensity.IsUserDefined, drain.RainfallIntensity.UserValue,
                IDFCalculatorFactory.IDFCalculatorGenerator(parameters));
            // When CustomOverlandFlowTime is set, every catchment uses the drain-level
            // OverlandFlowTime. Otherwise each catchment uses its own time, with NaN replaced by
            // 0. For example, with the flag off, a catchment with time NaN gets 0, while one with
            // time 5 keeps 5.
            var catchments = drain.Catchments.Select(ca => new DrainInfo.Drain.CatchmentInfo(
                ca.RunoffCoefficient, ca.Area,
                drain.CustomOverlandFlowTime ?
                drain.OverlandFlowTime :
                (double.IsNaN(ca.OverlandFlow.Time) ?
                0 : ca.OverlandFlow.Time), ca.Mark)).ToList();
            // The design's flow method value is cast to the enum the engine expects, alongside the
            // average velocity and minimum time of concentration.
            var rainfall = new DrainInfo.Drain.RainfallInfo(rainfallIntensity, catchments, 
                (DALSARIO.Parameters.DraNet.DrainFlowMethod)parameters.Design.DrainFlowMethod, parameters.Design.AverageDrainVelocity, parameters.Design.MinTC);
            DrainInfo.Drain res;
            // The branch is chosen by the stored dimension's runtime type. Each branch asks
            // DrainTypesConverter for the engine drain-type data by ID and PartFamilyName, and a
            // dimension of any other type throws NotImplementedException.
            if (drain.Dimension is DrainDimensions.Block)
            {
                var blockDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.BlockDrain>(DrainTypes.DrainTypes.ID.Block, drain.PartFamilyName, drainTypes);
                var dim = (DrainDimensions.Block)drain.Dimension;
                // When dimensions are iterated, R comes from the block iteration settings and W1
                // is derived from W2. For example, W2 = 600 with W1Ratio 0.5 gives W1 = 300. H2
                // and W2 always come from the stored dimension.
                res = new DrainInfo.BlockDrain(fromInfo, toInfo, blockDrain, rainfall, drain.PartFamilyName)
                {
                    H2 = dim.H2,
                    R = drain.IterateDimension ? drainTypes.BlockIteration.R : dim.R,
                    W1 = drain.IterateDimension ? dim.W2 * drainTypes.BlockIteration.W1Ratio : dim.W1,
                    W2 = dim.W2,
                    H1Ratio = drainTypes.BlockIteration.H1Ratio
                };
            }
            else if (drain.Dimension is SUDrain)
            {
                var dim = (SUDrain)drain.Dimension;
                var sumpDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.SUDrain>(DrainTypes.DrainTypes.ID.SUDrain, drain.PartFamilyName, drainTypes);
                // IncludeWallHeightInArea is taken from the global design setting, not from the
                // stored dimension's own flag. The same holds in the DWF, standard, box, trapezoid
                // and V-shape branches.
                res = new DrainInfo.SUDrain(fromInfo, toInfo, sumpDrain, rainfall, drain.PartFamilyName)
                {
                    Cantilever = dim.Cantilever,
                    W = dim.Width,
                    H = dim.Height,
                    IncludeWallHeightInArea = parameters.Design.IncludeWallHeight
                };
            }
            else if (drain.Dimension is UDrainDWF)
            {
                var dwfUDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.UDrainDWF>(DrainTypes.DrainTypes.ID.UDrainDWF, drain.PartFamilyName, drainTypes);
                var dim = (UDrainDWF)drain.Dimension;
                res = new DrainInfo.UDrainDWF(fromInfo, toInfo, dwfUDrain, rainfall, drain.PartFamilyName)
                {
                    W = dim.Width,
                    H = dim.Height,
                    td = dim.td,
                    c = dim.c,
                    e = dim.e,
                    IncludeWallHeightInArea = parameters.Design.IncludeWallHeight
                };
            } else if (drain.Dimension is UDrainStandard)
            {
                var standardUDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.UDrainStandard>(DrainTypes.DrainTypes.ID.UDrainStandard, drain.PartFamilyName, drainTypes);
                var dim = (UDrainStandard)drain.Dimension;
                res = new DrainInfo.UDrainStandard(fromInfo, toInfo, standardUDrain, rainfall, drain.PartFamilyName)
                {
                    W = dim.Width,
                    H = dim.Height,
                    td = dim.td,
                    IncludeWallHeightInArea = parameters.Design.IncludeWallHeight
                };
            }
            else if (drain.Dimension is Box)
            {
                var boxDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.BoxDrain>(DrainTypes.DrainTypes.ID.Box, drain.PartFamilyName, drainTypes);
                var dim = (Box)drain.Dimension;
                res = new DrainInfo.Box(fromInfo, toInfo, boxDrain, rainfall, drain.PartFamilyName)
                {
                    W = dim.Width,
                    H = dim.Height,
                    IncludeWallHeightInArea = parameters.Design.IncludeWallHeight
                };
            }
            else if (drain.Dimension is BoxCulvert)
            {
                var culvert = converter.Convert<DALSARIO.Parameters.DraNet.Drain.BoxCulvertDrain>(DrainTypes.DrainTypes.ID.BoxCulvert, drain.PartFamilyName, drainTypes);
                var dim = (BoxCulvert)drain.Dimension;
                // Culverts receive the opening count, the minimum cover from the drain's
                // individual constraint and the material thickness through the constructor. The
                // stored Height becomes the engine's depth D.
                res = new DrainInfo.BoxCulvert(fromInfo, toInfo, culvert, rainfall, drain.PartFamilyName,
                    dim.NOpening, constraint.MinimumCoverCulvert, dim.MaterialThickness)
                {
                    W = dim.InnerWidth,
                    D = dim.Height
                };
            }
            else if (drain.Dimension is DrainDimensions.HalfRound)
            {
                var hrDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.HalfRoundDrain>(DrainTypes.DrainTypes.ID.HalfRound, drain.PartFamilyName, drainTypes);
                var dim = (DrainDimensions.HalfRound)drain.Dimension;
                // Uses the same iteration rule as the block branch: when iterating, W1 = W2 ×
                // W1Ratio. The H1 ratio always comes from the half-round iteration settings.
                res = new DrainInfo.HalfRound(fromInfo, toInfo, hrDrain, rainfall, drain.PartFamilyName)
                {
                    W1 = drain.IterateDimension ? dim.W2 * drainTypes.HalfRoundIteration.W1Ratio : dim.W1,
                    W2 = dim.W2,
                    H1Ratio = drainTypes.HalfRoundIteration.H1Ratio
                };
            }
            else if (drain.Dimension is DrainDimensions.PipeCulvert)
            {
                var pipeDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.PipeCulvertDrain>(DrainTypes.DrainTypes.ID.PipeCulvert, drain.PartFamilyName, drainTypes);
                var dim = (DrainDimensions.PipeCulvert)drain.Dimension;
                res = new DrainInfo.PipeCulvert(fromInfo, toInfo, pipeDrain, rainfall, drain.PartFamilyName,
                    dim.NOpening, constraint.MinimumCoverCulvert, dim.MaterialThickness)
                {
                    InnerDiameter = dim.InnerDiameter,
                };
            }
            else if (drain.Dimension is DrainDimensions.Trapezoid)
            {
                var tzDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.TrapezoidDrain>(DrainTypes.DrainTypes.ID.Trapezoid, drain.PartFamilyName, drainTypes);
                var dim = (DrainDimensions.Trapezoid)drain.Dimension;
                // Unlike the block and half-round branches, W1 and W2 are taken as stored even
                // when dimensions are iterated.
                res = new DALSARIO.Dranet.DranetEngine.DrainInfo.Trapezoid(fromInfo, toInfo, tzDrain, rainfall, drain.PartFamilyName)
                {
                    W1 = dim.W1,
                    W2 = dim.W2,
                    H = dim.Height,
                    IncludeWallHeightInArea = parameters.Design.IncludeWallHeight
                };
            }
            else if (drain.Dimension is DrainDimensions.VShape)
            {
                var vDrain = converter.Convert<DALSARIO.Parameters.DraNet.Drain.VShapeDrain>(DrainTypes.DrainTypes.ID.VShape, drain.PartFamilyName, drainTypes);
                var dim = (DrainDimensions.VShape)drain.Dimension;
                res = new DALSARIO.Dranet.DranetEngine.DrainInfo.VShape(fromInfo, toInfo, vDrain, rainfall, drain.PartFamilyName)
                {
                    W1 = dim.W1,
                    W2 = dim.W2,
                    H = dim.Height,
                    IncludeWallHeightInArea = parameters.Design.IncludeWallHeight
                };
            }
            else
                throw new NotImplementedException();
            res.Mark = drain.Mark;
            // Each fix flag is the inverse of the matching iterate flag, so an iterated gradient
            // or size is left free for the engine to change.
            res.FixGradient = !drain.IterateGradient;
            res.FixBranchSize = !drain.IterateDimension;
            // The stored inverse gradient is rounded to three decimals before inverting. For
            // example, 250.0004 rounds to 250, which gives a gradient of 0.004. A value that
            // rounds to 0 gives infinity under double division.
            res.Gradient = 1 / Math.Round(drain.InverseGradient, 3);
            // When iterating, freeboard comes from the drain type. Otherwise it comes from the
            // stored dimension.
            res.FreeBoard = drain.IterateDimension ? drain.DrainType.Freeboard : drain.Dimension.FreeBoard;
            // The points are copied into a new list, and a null collection becomes an empty list.
            res.IntermediatePoints = drain.IntermediatePoints?.ToList() ?? new List<PointD>();
            // The drain type's Manning coefficients are converted using the Horton-Einstein
            // composite equation before being attached as physical properties.
            var man = new ManningConverter(CompositeManningEq.HortonEinstein).Convert(drain.DrainType.ManningCoefficients);
            res.Properties = new DrainPhysicalProperties()
            {
                ManningCoeffs = man
            };
            res.PrevFlowRatio = drain.PrevFlowRatio;
            return res;
        }

        /// <summary>
        /// Builds the engine's drain constraint set from the design settings: cascading options,
        /// minimum culvert cover, and velocity and depth limits. The open-drain constraint keeps
        /// its defaults.
        /// </summary>
        public static DrainConstraint Convert(Parameters.Design design)
        {
            return new DrainConstraint()
            {
                CascadingConstraint = new CascadingDrainConstraint()
                {
                    CascadingDrainOption = design.UseCascadingDrains,
                    MaxGroundLevelGradient = design.MaxGroundLevelGradient,
                    CascadingDrop = design.CascadingDrop,
                },
                Culvert = new CulvertConstraint()
                {
                    MinCover = design.Culvert.MinCover
                },
                OpenDrain = new OpenDrainConstraint(),
                MinVelocity = design.MinVelocity, MaxVelocity = design.MaxVelocity,
                MinDepth = design.MinDepth, MaxDepth = design.MaxDepth
            };
        }

        /// <summary>
        /// Builds an engine sump from a network node. Mark and position are copied unchanged, while
        /// ground level and depth below invert are multiplied by 1000, so 12.345 becomes 12345.
        /// </summary>
        public static Sump Convert(INode node)
        {
            return new Sump()
            {
                Mark = node.Mark,
                Position = node.Position,
                GroundLevel = node.GroundLevel * 1000,
                DepthBelowInvert = node.DepthBelowInvert * 1000
            };
        }
    }
}
