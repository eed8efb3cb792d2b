using System.Collections.Generic;
using System.Linq;
using DALSARIO.Dranet.DranetEngine.DesignParameters;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Dranet.DranetEngine.IterationRules2;
using DALSARIO.Dranet.DranetEngine.Materials;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;
using Params = DALSARIO.Parameters.DraNet;

namespace DALSARIO.Dranet.DranetEngine.Tests
{
    /// <summary>
    /// Small drain networks in the engine's units: plan positions, levels and sizes in mm, flows
    /// in m3/s, catchments in hectares, a user-defined intensity of 100 mm/h and n = 0.013.
    /// </summary>
    internal static class Network
    {
        public const double Intensity = 100;

        public static Sump Sump(string mark, double x, double groundLevel) =>
            new Sump(mark) { Position = new PointD(x, 0), GroundLevel = groundLevel };

        public static Drain.SumpInfo End(Sump sump, double il = 0, bool iterate = true) =>
            new Drain.SumpInfo(sump, new InvertLevelIterateConfig(iterate, il));

        public static Drain.RainfallInfo Rain(double caHectare, double overlandMinutes = 0,
            Params.DrainFlowMethod method = Params.DrainFlowMethod.ConstantAverageVelocity) =>
            new Drain.RainfallInfo(new Drain.RainfallIntensity(true, Intensity, null),
                new List<Drain.CatchmentInfo> { new Drain.CatchmentInfo(1, caHectare * 1e10, overlandMinutes) }, method, 1.0, 0);

        /// <summary>
        /// Box drain whose flow area stops at its own height (walls not counted).
        /// </summary>
        public static Box Box(string mark, Drain.SumpInfo start, Drain.SumpInfo end, double caHectare, double size = 0,
            Drain.RainfallInfo rain = null) =>
            new Box(start, end, Types().Box, rain ?? Rain(caHectare), "")
            {
                Mark = mark, W = size, H = size, FreeBoard = 50, IncludeWallHeightInArea = false,
                Properties = new DrainPhysicalProperties { ManningCoeffs = new ManningCoefficientUniform(0.013) },
            };

        /// <summary>
        /// Box table of square sizes 300, 450, 600 and 750 mm with 50 mm freeboard; gradients from
        /// 1 in 200 to 1 in 50.
        /// </summary>
        public static Params.Drain.DrainTypes Types()
        {
            var types = new Params.Drain.DrainTypes();
            types.Box.Dimensions = new[] { 300.0, 450, 600, 750 }.Select(s => new Params.Drain.BoxDrainDimension(s, s)).ToList();
            types.Box.FB = 50;
            return types;
        }

        public static DrainDesignConstraint Constraint(CascadingOptionEnum cascading = CascadingOptionEnum.AlwaysDont) =>
            new DrainDesignConstraint
            {
                MinDepthValue = 600, MaxDepth = 3000, MinVelocity = 0.6, MaxVelocity = 3.0, MinimumCoverCulvert = 300,
                CascadingDrainApply = cascading, CascadingDrop = 500, MaxGroundLevelGradient = 0.05,
            };

        public static Dictionary<string, DrainDesignConstraint> Constraints(IEnumerable<Drain> drains, DrainDesignConstraint constraint) =>
            drains.ToDictionary(d => d.Mark, d => constraint);

        /// <summary>
        /// The design as the program joins it: sizes from the table, each size tried over the
        /// gradients 1 in 200 down to 1 in 50.
        /// </summary>
        public static DranetSystemDesign Design(List<Drain> drains, DrainDesignConstraint constraint, bool cumulative = false) =>
            new DranetSystemDesign(new DranetGradientDrainParameter(
                    new DrainSizeIterationParameter2(drains, Types(), new DrainRuleParams(false, constraint.MaxVelocity, constraint.MinVelocity), true),
                    new DranetGradientParameter(drains) { MinInverse = 200, MaxInverse = 50, SizeInverse = 25 }),
                Constraints(drains, constraint), cumulative, true);
    }
}
