extern alias Engine;

using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.GraphAlgorithm;
using Engine::DALSARIO.LoopWin.Engine;
using Legacy = Engine::DALSARIO.LoopWin.Data;

namespace DALSARIO.LoopWin.Tests
{
    /// <summary>
    /// The test network in the older project model: reservoir R (head 60 m) feeds node A through
    /// a 1000 m, 300 mm pipe; A, B and C form a loop of 200 mm pipes (A-B 500 m, B-C 707 m, C-A
    /// 500 m). Demands (l/s, negative as drawn off): A 5, B 10, C 15.
    /// </summary>
    internal static class Networks
    {
        public const double Gravity = 9.81;

        public static Legacy.Project Looped(double loopDiameter = 200, bool iterate = false, bool hydrantAtB = false)
        {
            var proj = new Legacy.Project(new DALSARIO.Parameters.Parameter(), true) { BatchUpdate = true };
            AddNode(proj, "R", 0, 0, 60, 0, fixedHead: true);
            AddNode(proj, "A", 1000000, 0, 20, -5);
            AddNode(proj, "B", 1000000, 500000, 25, -10, hydrant: hydrantAtB);
            AddNode(proj, "C", 1500000, 0, 22, -15);
            AddPipe(proj, "P1", "R", "A", 300, false);
            AddPipe(proj, "P2", "A", "B", loopDiameter, iterate);
            AddPipe(proj, "P3", "B", "C", loopDiameter, iterate);
            AddPipe(proj, "P4", "C", "A", loopDiameter, iterate);
            return proj;
        }

        public static void AddNode(Legacy.Project proj, string mark, double x, double y, double groundLevel, double demand,
            bool fixedHead = false, bool hydrant = false)
        {
            proj.Nodes.Record.Add(new Legacy.NodeProperty(proj, mark, 0, demand, groundLevel, true, 0, fixedHead,
                fixedHead ? groundLevel : 0, false, 0, hydrant, x, y));
        }

        public static Legacy.PipeProperty AddPipe(Legacy.Project proj, string mark, string from, string to, double diameter, bool iterate)
        {
            var pipe = new Legacy.PipeProperty(proj, mark, from, to, 0, 0, new List<PointD>(), "UPVC", diameter, iterate, false);
            proj.Pipes.Record.Add(pipe);
            return pipe;
        }

        public static LoopBranchComputation.ComputeParams Params(Legacy.Project proj) => proj.Parameter.ToComputeParams();

        public static Dictionary<string, double> Factors(Legacy.Project proj, double factor) =>
            proj.Nodes.Record.ToDictionary(n => n.Mark, n => factor);

        public static Dictionary<string, FlowInfo> FlowInfos(Legacy.Project proj, double peak, double fire, double hydrantFlow) =>
            proj.Nodes.Record.ToDictionary(n => n.Mark, n => new FlowInfo(peak, fire, hydrantFlow));

        /// <summary>
        /// Net flow into each node from the pipe results, which balances its draw-off.
        /// </summary>
        public static double Inflow(IEnumerable<Legacy.PipeOutput> pipes, string node) =>
            pipes.Where(p => p.ToNode == node).Sum(p => p.FLOWls) - pipes.Where(p => p.FromNode == node).Sum(p => p.FLOWls);

        public static List<Edge> Edges(params (int, int)[] pairs) => pairs.Select(p => new Edge(p.Item1, p.Item2)).ToList();
    }
}
