/*
 * Turns a flat sewer collection into trees, one per outlet manhole, by following sewers upstream
 * from each outlet.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class SewerSystemFactory
	{
		public IEnumerable<SewerSystem> BuildSystems<T>(IEnumerable<T> sewers) where T : ISewer
		{
			// Outlets are nodes that start no sewer; e.g. for sewers m1→m2 and m2→m3 only m3
			// qualifies, and its tree holds m2→m3 with m1→m2 above it.
			var StartSump = from p in sewers.SelectMany(s => new List<IManHole> { s.StartNode, s.EndNode }).Distinct()
			                where
				                !sewers.Any(s => s.StartNode == p)
			                select p;

			List<SewerSystem> systems = new List<SewerSystem>();

			foreach (var node in StartSump)
			{
				var sewerStart = from p in sewers
				                 where
					                 p.EndNode == node
				                 select p;
				SewerSystem system = new SewerSystem();
				system.UpstreamParts = new List<SewerSystem>();
				foreach (var sewer in sewerStart)
				{
					system.UpstreamParts.Add(CreateSystem(sewers, sewer));
				}

				systems.Add(system);
			}

			return systems;
		}

		private SewerSystem CreateSystem<T>(IEnumerable<T> sewers, ISewer end)
			where T : ISewer
		{
			SewerSystem system = new SewerSystem();
			system.Sewer = end;
			system.UpstreamParts = new List<SewerSystem>();

			// The recursion keeps no record of visited sewers, so the input must contain no loop.
			foreach (var sewer in sewers.Where(s => s.EndNode == end.StartNode))
			{
				system.UpstreamParts.Add(CreateSystem(sewers, sewer));
			}

			return system;
		}
	}
}
