using DALSARIO.Library.Serialization;
using DALSARIO.SewNet.Data.SewerTypes;
using DALSARIO.SewNet.SewNetEngine.ForceMain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.SewNet.Data.Compatibility
{
    using NewNode = DALSARIO.SewNet.Data.Entities.Node;
    using NewSewer = DALSARIO.SewNet.Data.Entities.Sewer;
    using Parameter = DALSARIO.Parameters.Parameter;

    /// <summary>
    /// Moves whole projects between the current model and the older one, which the analysis runs
    /// on and older .sew files hold. Sewers name their end nodes by mark, so marks must be unique.
    /// </summary>
    public partial class ProjectConverter
    {
        public static Project Convert(Data.Project project)
        {
            var legacy = new Project(ConvertParameters(project.Parameters));
            // The older model sets an undo point on most edits; one batch keeps them to one.
            legacy.InitiateUndoRedo();
            legacy.BatchUpdate = true;
            foreach (var n in project.Nodes)
                legacy.Nodes.Record.Add(new Node(legacy, n.Mark, n.GroundLevel, true, n.X, n.Y) { DepthBelowInvert = n.DepthBelowInvert });
            foreach (var s in project.Sewers)
            {
                legacy.Sewers.Record.Add(new Sewer(legacy, s.Mark, s.From.Mark, s.To.Mark, s.StartInvertLevel, s.IterateStartIL,
                    s.EndInvertLevel, s.IterateEndIL, s.PE, new List<PEInput>(), s.PipeType.Type, s.Diameter.InnerDiameter,
                    s.IterateDimension, s.InverseGradient, s.IterateGradient, s.ReverseLabeling)
                {
                    // The constructor always iterates both invert levels; the sewer's own flags are
                    // put back.
                    IterateStartIL = s.IterateStartIL,
                    IterateEndIL = s.IterateEndIL,
                    Type = s.SewerType,
                    // A copy, so sizing a force main does not write into the project's sewer.
                    ForceMainPropreties = new ForceMainSewerProperties(s.ForceMainPropreties),
                });
            }
            legacy.BatchUpdate = false;
            return legacy;
        }

        /// <summary>
        /// Opens an older .sew file. The project takes a copy of the given parameters, and its
        /// sewers take their pipe types and PE categories from them by name.
        /// </summary>
        public Data.Project Open(string file, Parameters.Parameters parameters)
        {
            var legacy = new Project(ConvertParameters(parameters)) { FilePath = file };
            using (var reader = new BinaryReader(File.OpenRead(file)))
                legacy.Deserialize(reader);

            var project = new Data.Project();
            project.Parameters.CopyFrom(parameters);
            var types = project.Parameters.PipeTypes.Types;
            var nodes = legacy.Nodes.Record.ToDictionary(n => n.Mark, n => new NewNode
            {
                Mark = n.Mark,
                Position = n.Position,
                GroundLevel = n.GroundLevel,
                DepthBelowInvert = n.DepthBelowInvert,
            });
            // Keeps the stored invert levels instead of the ground-level defaults of new sewers.
            project.IsDeserializing = true;
            project.Nodes.AddRange(nodes.Values);
            foreach (var s in legacy.Sewers.Record)
            {
                var type = types.FirstOrDefault(t => t.Type == s.PipeType);
                var sewer = new NewSewer
                {
                    Mark = s.Mark,
                    From = nodes[s.FromNode],
                    To = nodes[s.ToNode],
                    PE = s.PE,
                    // A PE that its inputs do not add up to was typed in by hand.
                    IsManual = Math.Round(s.PEInputs.Sum(i => i.TotalPE), 2) != Math.Round(s.PE, 2),
                    PipeType = type,
                    Diameter = type?.Diameters.FirstOrDefault(d => d.InnerDiameter == s.Diameter) ?? new DiameterSet { InnerDiameter = s.Diameter },
                    IterateDimension = s.IterateDiameter,
                    InverseGradient = s.InverseGradient,
                    IterateGradient = s.IterateInverseGradient,
                    ReverseLabeling = s.ReverseLabeling,
                    SewerType = s.Type,
                    ForceMainPropreties = s.ForceMainPropreties,
                    StartInvertLevel = s.StartInvertLevel,
                    IterateStartIL = s.IterateStartIL,
                    EndInvertLevel = s.EndInvertLevel,
                    IterateEndIL = s.IterateEndIL,
                    RunningNetwork = project.Parameters.Input.RunningNetworks.First(),
                };
                foreach (var input in s.PEInputs)
                    sewer.PEInputs.Add(new PE.PEInput { Type = project.Parameters.RecommendedPEs.FirstOrDefault(r => r.Type == input.TypeOfPremise), NrOfUnits = input.Unit });
                project.Sewers.Add(sewer);
            }
            project.IsDeserializing = false;
            return project;
        }

        /// <summary>
        /// The older parameters that the analysis reads: design limits, pipe types and PE rates.
        /// </summary>
        private static Parameter ConvertParameters(Parameters.Parameters parameters)
        {
            var parameter = new Parameter();
            new DesignParametersConverter().Convert(parameters.Design, parameters.Input.InputLimit, parameter.SewNetDesign);
            new PipeTypesConverter().Convert(parameters.PipeTypes, parameter.SewNetPipeTypes);
            parameter.SewNetRecommendedPEs.RecommendedPEList.Clear();
            parameter.SewNetRecommendedPEs.RecommendedPEList.AddRange(parameters.RecommendedPEs.Select(pe =>
                new DALSARIO.Parameters.SewNet.RecommendedPE { TypeOfPremise = pe.Type, Description = pe.Description, PerUnit = pe.PEPerUnit }));
            return parameter;
        }
    }
}
