using System.Collections.Generic;
using System.Linq;
using DALSARIO.DraNet.Data.DrainGeometries;
using DALSARIO.DraNet.Data.Parameters.Detailing;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;
using DALSARIO.Networks.EdgeGeometries;
using Drain = DALSARIO.DraNet.Data.Drain;
using DrainOutput = DALSARIO.DraNet.Data.DrainOutput;
using Sump = DALSARIO.DraNet.Data.INode;
using Manhole = DALSARIO.SewNet.Data.Entities.Node;
using Sewer = DALSARIO.SewNet.Data.Entities.Sewer;
using WaterPipe = DALSARIO.LoopWin.Data.Entities.Pipe;

namespace DALSARIO.MiTS
{
    /// <summary>
    /// The clash analysis (042) of a project's drains, sewers and water pipes, with the drainage
    /// sumps and the sewer manholes, handed over through 042's clash data classes. Shapes and
    /// positions are taken from the networks' centre, since the collision engine computes in single
    /// precision.
    /// </summary>
    public class ProjectClash
    {
        /// <summary>
        /// Center is fixed at construction and handed to every clash data object this instance
        /// builds, so all five lists share one origin.
        /// </summary>
        public ProjectClash(PointD center)
        {
            Center = center;
        }

        public PointD Center { get; }

        public static ClashResult Run(Project project)
        {
            var drainage = project.Drainage;
            var sewerage = project.SewNet;
            var water = project.LoopWin;
            var sump = drainage.Parameters.Output.Sump;
            // The centre averages every vertex of the drains, sewers and water pipes; sumps and
            // manholes do not count. A network drawn with more vertices pulls the centre further
            // towards itself.
            var clash = new ProjectClash(CenterOf(drainage.Drains.SelectMany(d => d.Points)
                .Concat(sewerage.Sewers.SelectMany(s => s.Points)).Concat(water.Pipes.SelectMany(p => p.Points))));
            return new ClashAnalysis(project.Parameters.ClashAnalysis)
            {
                Drains = clash.Drains(drainage.Drains, sump, drainage.Result),
                Sumps = clash.Sumps(drainage.Nodes, drainage.Drains, sump),
                Sewers = clash.Sewers(sewerage.Sewers),
                Manholes = clash.Manholes(sewerage.Nodes, sewerage.Sewers),
                Pipes = clash.Pipes(water.Pipes),
            }.Run();
        }

        /// <summary>
        /// An empty set gives the origin. Otherwise it is the plain mean, e.g. (0,0), (10,0),
        /// (10,20) give (6.67, 6.67).
        /// </summary>
        public static PointD CenterOf(IEnumerable<PointD> points)
        {
            var all = points.ToList();
            return all.Count == 0 ? new PointD(0, 0) : new PointD(all.Average(p => p.X), all.Average(p => p.Y));
        }

        /// <summary>
        /// A drain that the analysis gave a cascade keeps it, so its levels step down as built.
        /// </summary>
        public List<IPipeClash> Drains(IEnumerable<Drain> drains, SumpParams sump, IEnumerable<IEnumerable<DrainOutput>> results)
        {
            // Null results leave the list empty, and every drain then gets the default output. A
            // drain with several outputs keeps only the first whose input is that drain.
            var outputs = results?.SelectMany(r => r).ToList() ?? new List<DrainOutput>();
            return drains.Select(d => (IPipeClash)new DrainData(
                new DrainGeometry(d, sump) { Output = outputs.FirstOrDefault(o => o.GetInput() == d) }, Center)).ToList();
        }

        public List<ISump> Sumps(IEnumerable<Sump> nodes, IEnumerable<Drain> drains, SumpParams sump)
        {
            // Sump sizes are built once from the whole drain set and the sump parameters, then
            // shared by every sump.
            var sizes = new DraNet.Data.TrueNodeSize(drains, sump);
            return nodes.Select(n => (ISump)new SumpData(sizes, n, Center)).ToList();
        }

        public List<IPipeClash> Sewers(IEnumerable<Sewer> sewers) =>
            sewers.Select(s => (IPipeClash)new SewerData(s, new EdgeGeometry(new SewerShape(s)), Center)).ToList();

        public List<IManhole> Manholes(IEnumerable<Manhole> manholes, IEnumerable<Sewer> sewers)
        {
            // Manhole sizes are built once from the whole sewer set, then shared by every manhole.
            var sizes = new SewNet.Data.TrueNodeSize(sewers);
            return manholes.Select(m => (IManhole)new ManholeData(m, sizes, Center)).ToList();
        }

        public List<IPipeClash> Pipes(IEnumerable<WaterPipe> pipes) =>
            pipes.Select(p => (IPipeClash)new PipeData(p, new EdgeGeometry(new WaterPipeShape(p)), Center)).ToList();
    }
}
