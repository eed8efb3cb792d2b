using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.SewNet.SewNetEngine;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using DALSARIO.SewNet.SewNetEngine.RevisedIteration;
using LegacyProject = DALSARIO.SewNet.Data.Compatibility.Project;
using LegacyPEInput = DALSARIO.SewNet.Data.Compatibility.PEInput;

namespace DALSARIO.SewNet.Data.Tests
{
    using Parameter = DALSARIO.Parameters.Parameter;

    /// <summary>
    /// Under Mono the current Project, its Parameters and pipe types do not load (they hold WPF
    /// colours), so the jobs run on the older project model that Analysis converts the project to
    /// and hands to the engine, and on the current model's entities and checks. Drawing units are
    /// mm, levels m; the first pipe type is vitrified clay.
    /// </summary>
    public static class Net
    {
        public const string Clay = "Vitrified Clay (VC)";

        /// <summary>Mono has no WPF weak-event managers; bindings use plain events.</summary>
        public static void Init() => Binding.WeakEventsAllowed = false;

        public static LegacyProject Create()
        {
            var project = new LegacyProject(new Parameter());
            // The peak factor that the current parameters carry; the older ones start at 0.
            project.Parameter.SewNetPipeTypes.PeakFactorCoef = 3.4;
            project.InitiateUndoRedo();
            return project;
        }

        public static Compatibility.Sewer Add(this LegacyProject project, string from, string to, double pe = 0, double diameter = 150,
            bool iterateDiameter = true, double inverseGradient = 200, bool iterateGradient = true, List<LegacyPEInput> inputs = null)
            => project.Sewers.Add(from, to, 0, true, 0, true, pe, inputs ?? new List<LegacyPEInput>(), Clay, diameter, iterateDiameter, inverseGradient, iterateGradient, false);

        /// <summary>Node 1 (GL 100) - sewer 1 (PE 100) - node 2 (GL 100) - sewer 2 (PE 50) - node 3 (GL 98.5), 50 m each.</summary>
        public static LegacyProject TwoSewers()
        {
            var project = Create();
            project.Nodes.Add(new PointD(0, 0), 100);
            project.Nodes.Add(new PointD(50000, 0), 100);
            project.Nodes.Add(new PointD(50000, 50000), 98.5);
            project.Add("1", "2", 100);
            project.Add("2", "3", 50);
            return project;
        }

        /// <summary>
        /// What Analysis does with the older model: its engine sewers, analysed against the design
        /// parameters (m to mm, inverse gradients to gradients), the results written back.
        /// </summary>
        public static List<SewNetEngine.Sewer> Analyse(this LegacyProject project)
        {
            var sewers = project.GetEngineSewers();
            var design = project.Parameter.SewNetDesign;
            var constraint = new SewerDesignConstraint
            {
                MaxDepth = design.MaxDepth * 1000,
                MinDepth = design.MinDepth * 1000,
                MaxSewerDepth = design.MaxSewerDepth * 1000,
                MinSewerDepth = design.MinSewerDepth * 1000,
                MinGradientValue = 1 / design.MinInverseGradient,
                MaxGradientValue = 1 / design.MaxInverseGradient,
                MinVelocity = design.MinVelocity,
                MaxVelocity = design.MaxVelocity,
                MinCoverValue = design.MinCover * 1000,
                Diameters = project.Parameter.SewNetPipeTypes.PipesList.ToDictionary(p => p.Type, p => p.Diameters.Select(d => d.InnerPipeDiameter).ToList()),
            };
            new SewerAnalyser(sewers.Cast<ISewer>().ToList())
            {
                Constraint = sewers.ToDictionary(s => s.Mark, s => constraint),
                Validator = new SewerValidator(design, project.Parameter.SewNetPipeTypes),
            }.Analyse(SewerAnalyser.GradientInclusion.All);
            project.Result.Add(new SewNetEngine.Result(sewers));
            project.UpdateToProject();
            return sewers;
        }
    }
}
