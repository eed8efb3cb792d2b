using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine.ForceMain;

namespace DALSARIO.SewNet.SewNetEngine.Tests
{
    /// <summary>
    /// Builds engine networks as the SewNet project does: levels and positions in mm, flows from
    /// 225 L/PE/day, Manning n = 0.013 for new and old pipes.
    /// </summary>
    internal static class Network
    {
        public const double N = 0.013, FlowDensity = 225;

        public static readonly Design SewNetDesign = new Design(new PipeTypes());

        /// <summary>Manholes MH1, MH2, ... at the given chainages (m) and ground levels (m).</summary>
        public static List<ManHole> Manholes(params (double chainage, double ground)[] nodes) =>
            nodes.Select((n, i) => new ManHole("MH" + (i + 1)) { Position = new PointD(n.chainage * 1000, 0), GroundLevel = n.ground * 1000 }).ToList();

        public static Sewer Gravity(ManHole from, ManHole to, string mark, double pe, string pipeType = "PVC") =>
            new Sewer(from, to, new InvertLevelIterateConfig(), new InvertLevelIterateConfig(),
                new SewerPhysicalProperties { PipeType = pipeType, AverageFlowDensity = FlowDensity, GravityConstant = 9.81, Viscosity = 1.13e-6,
                    ManningCoefficient_NewPipe = N, ManningCoefficient_OldPipe = N },
                VelocityEquation.Manning, SewNetDesign) { Mark = mark, PipeType = pipeType, PE = pe };

        /// <summary>A chain MH1 -> MH2 -> ... of gravity sewers S1, S2, ...</summary>
        public static List<Sewer> Chain(List<ManHole> mh, params double[] pe) =>
            pe.Select((p, i) => Gravity(mh[i], mh[i + 1], "S" + (i + 1), p)).ToList();

        /// <summary>The default design limits converted for the engine, with the sizes of each pipe type.</summary>
        public static Dictionary<string, SewerDesignConstraint> Constraints(IEnumerable<ISewer> sewers, params double[] pvcSizes) =>
            sewers.ToDictionary(s => s.Mark, s =>
            {
                var c = SewnetConvertor.ConvertDesignParameter(SewNetDesign);
                c.Diameters = new Dictionary<string, List<double>>
                {
                    ["PVC"] = pvcSizes.Any() ? pvcSizes.ToList() : new List<double> { 150, 225, 300 },
                    ["DI"] = new List<double> { 100, 150, 200 }
                };
                return c;
            });

        /// <summary>Ductile iron for force mains, Hazen-Williams C = 100.</summary>
        public static PipeType DuctileIron() => new PipeType
        {
            Type = "DI", HazenWilliams_NewPipe = 100, HazenWilliams_OldPipe = 100, ModulusOfElasticity = 170000, PoissonRatio = 0.28,
            Diameters = new[] { 100.0, 150, 200 }.Select(d => new DiameterSet { InnerPipeDiameter = d, Thickness = 6, NormalDesignPressure = 1.0, BurstDesignPressure = 2.0 }).ToList()
        };

        /// <summary>Turns a sewer into a force main pumping 20 L/s against 20 m head from a 1 m² well.</summary>
        public static ForceMainSewerType MakeForceMain(Sewer s, bool storageWell = true)
        {
            s.SetSewerType(Sewer.SewerTypes.ForceMain);
            var type = (ForceMainSewerType)s.SewerType;
            type.Properties = new ForceMainSewerProperties
            {
                UseStorageWell = storageWell, StorageWellArea = 1, StorageWellOperatingVolumeDepth = 1.0,
                StorageWellExtraDepthForPump = 0.3, StorageWellExtraDepthForAlarm = 0.2, PumpedFlow = 0.02, PumpHead = 20
            };
            return type;
        }

        /// <summary>Full-bore Manning gradient for a velocity (m/s) in a diameter (m): S = (n v / (D/4)^(2/3))².</summary>
        public static double ManningGradient(double velocity, double diameterM) =>
            Math.Pow(N * velocity / Math.Pow(diameterM / 4, 2.0 / 3), 2);

        /// <summary>Peak flow (L/s) of a population: 4.7 (PE/1000)^-0.11 times PE · 225 / 86400.</summary>
        public static double PeakFlow(double pe) => 4.7 * Math.Pow(pe / 1000, -0.11) * pe * FlowDensity / 86400;

        public static double AreaMM2(double diameterMM) => Math.PI * diameterMM * diameterMM / 4;
    }
}
