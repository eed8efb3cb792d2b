using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.Library.Serialization;
using DALSARIO.Dranet.DranetEngine;
using Legacy = DALSARIO.Dranet.Data;
using LegacyDrainType = DALSARIO.Parameters.DraNet.Drain.DrainType;

namespace DALSARIO.DraNet.Data.Compatibility
{
    /// <summary>
    /// Opens an older drainage file (.dra, a Legacy.Project) as a project of this module:
    /// nodes, drains and catchments. Drains name their end nodes, and catchments their drain, by
    /// mark.
    /// </summary>
    public partial class ProjectConverter
    {
        /// <summary>
        /// The project takes a copy of the given parameters; a drain takes the first drain type of
        /// its kind from them, with the stored sizes where the older drain can hand them to the
        /// engine (the U-drain kinds keep the type's first size).
        /// </summary>
        public Project Open(string file, Parameters.Parameters parameters)
        {
            var legacy = new Legacy.Project();
            using (var reader = new BinaryReader(File.OpenRead(file)))
                legacy.Deserialize(reader);

            var project = new Project();
            project.Parameters.CopyFrom(parameters);

            var nodes = legacy.Nodes.Record.ToDictionary(n => n.Mark, n => new Node
            {
                Mark = n.Mark,
                Position = n.Position,
                GroundLevel = n.GroundLevel,
                DepthBelowInvert = n.DepthBelowInvert,
            });

            // Keeps the stored invert levels instead of the ground-level defaults of new drains.
            project.IsDeserializing = true;
            project.Nodes.AddRange(nodes.Values);
            var drains = new Dictionary<string, Drain>();
            foreach (var d in legacy.Drains.Record)
            {
                var type = project.Parameters.DrainTypes[(DrainTypes.DrainTypes.ID)d.DrainType].First();
                var drain = new Drain
                {
                    Mark = d.Mark,
                    From = nodes[d.FromNode],
                    To = nodes[d.ToNode],
                    IntermediatePoints = d.IntermediatePoints ?? new List<Geometry.PointD>(),
                    DrainType = type,
                    IterateDimension = d.IterateDimension,
                    InverseGradient = d.InverseGradient,
                    IterateGradient = d.IterateInverseGradient,
                    StartInvertLevel = d.StartInvertLevel,
                    IterateStartIL = d.IterateStartIL,
                    EndInvertLevel = d.EndInvertLevel,
                    IterateEndIL = d.IterateEndIL,
                    ReverseLabeling = d.ReverseLabeling,
                };
                if (d.DrainType < LegacyDrainType.UDrainStandard)
                {
                    var dimension = type.Dimensions.First().CreateClone();
                    ConvertDimension(d.Convert(new Sump(), new Sump(), new Dranet.DranetEngine.DrainInfo.Drain.RainfallInfo(), false), dimension);
                    drain.Dimension = dimension;
                }
                drains[d.Mark] = drain;
            }
            project.Drains.AddRange(drains.Values);
            project.IsDeserializing = false;

            // A catchment whose drain is no longer there keeps no drain.
            foreach (var c in legacy.Catchments.Record)
            {
                project.Catchments.Add(new Catchment
                {
                    Mark = c.Mark,
                    Boundary = new Geometry.PolygonD(c.Points),
                    RunoffCoefficient = c.RunoffCoefficient,
                    Drain = c.Drain != null && drains.TryGetValue(c.Drain, out var drain) ? drain : null,
                });
            }

            return project;
        }
    }
}
