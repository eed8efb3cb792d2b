extern alias Engine;

using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Entities.Pipes;
using Legacy = Engine::DALSARIO.LoopWin.Data;

namespace DALSARIO.LoopWin.Data.Compatibility
{
	/// <summary>
	/// Opens an older LoopWin file (.lpw, a Legacy.Project) as a project of this module:
	/// nodes, pipes with their pumps and valves, and accessories. Pipes name their end nodes and
	/// accessories their pipe by mark.
	/// </summary>
	public partial class ProjectConverter
	{
		/// <summary>
		/// The project takes a copy of the given parameters; pipes take their type from them by
		/// name, and their diameter from that type's list where the inner diameter matches.
		/// </summary>
		public Project Open(string file, Parameters.Parameters parameters)
		{
			var legacy = new Legacy.Project(new DALSARIO.Parameters.Parameter(), true);
			using (var reader = new BinaryReader(File.OpenRead(file)))
				legacy.Deserialize(reader);

			var project = new Project();
			project.Parameters.CopyFrom(parameters);

			var nodes = legacy.Nodes.Record.ToDictionary(n => n.Mark, n => new Node
			{
				Mark = n.Mark,
				Position = n.Position,
				GroundLevel = n.GroundLevel,
				WaterDemand = n.WaterDemand,
				TankWaterLevel = n.TankWaterLevel,
				IsFixHead = n.IsFixHead,
				NodeHead = n.NodeHead,
				IsHydrant = n.Hydrant,
			});

			// Keeps the stored invert levels instead of the ground-level defaults of new pipes.
			project.IsDeserializing = true;
			project.Nodes.AddRange(nodes.Values);
			var pipes = new Dictionary<string, Pipe>();
			foreach (var p in legacy.Pipes.Record)
			{
				var type = project.Parameters.PipeTypes.FirstOrDefault(t => t.Type == p.PipeType);
				pipes[p.Mark] = new Pipe
				{
					Mark = p.Mark,
					From = nodes[p.FromNode],
					To = nodes[p.ToNode],
					StartInvertLevel = p.StartInvertLevel,
					EndInvertLevel = p.EndInvertLevel,
					IntermediatePoints = (p.IntermediatePoints ?? new List<Geometry.PointD>()).ToArray(),
					PipeType = type,
					Diameter = type?.Diameters.FirstOrDefault(d => d.InnerDiameter == p.Diameter) ?? new DiameterSet(p.Diameter, p.Diameter),
					IterateDimension = p.Iterate,
					ReverseLabeling = p.ReverseLabeling,
					Category = Convert(p.Category),
				};
			}
			project.Pipes.AddRange(pipes.Values);
			project.IsDeserializing = false;

			// An accessory whose pipe is no longer there is left out.
			foreach (var acc in legacy.Accessories.Record.Where(a => pipes.ContainsKey(a.PipeMark)))
			{
				project.Accessories.Add(new Accessory
				{
					Pipe = pipes[acc.PipeMark],
					Offset = acc.Offset,
					Rotation = acc.Rotation,
					Type = GetAccessoryType(acc),
				});
			}

			return project;
		}

		private static IPipeCategory Convert(Legacy.Pipes.PipeCategory category)
		{
			switch (category)
			{
				case Legacy.Pipes.Pump pump:
					return new Pump { Type = (PumpType)pump.Type, Power = pump.Power, Curve = pump.Curve };
				case Legacy.Pipes.Valve valve:
					return new Entities.Pipes.Valve
					{
						Type = (ValveType)valve.Type,
						Pressure = valve.Pressure,
						IsClosed = valve.IsClosed,
						Flow = valve.Flow,
						LossCoefficient = valve.LossCoefficient,
						HeadLossCurve = valve.HeadLossCurve
					};
				default:
					return new RegularPipe();
			}
		}
	}
}
