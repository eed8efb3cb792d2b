/*
 * Node holds a terrain point and, for that position, up to a pair of platform points with matching
 * platform data, plus a parameter T. It also holds separate previous and next links along the
 * terrain chain and along the platform chain. PlatformBoundary reads the platform links and data
 * to decide whether the node marks a platform edge.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWReport.CutSection
{
	internal class Node
	{
		public List<Point3D> Platform;

		public Point3D Terrain;

		public List<IPlatform?> PlatformData;

        public double T;

        public Node? TerrainPrevious;

        public Node? TerrainNext;

        public Node? PlatformPrevious;


        public Node? PlatformNext;


        public Node()
		{
			Platform = new List<Point3D>(2);
			PlatformData = new List<IPlatform?>(2);
		}

		/// <summary>
		/// Gives false with no platform data, and true at either end of the platform chain or when
		/// two platform entries meet here. Otherwise it compares the next node's first entry with
		/// this node's last non-null entry.
		/// </summary>
		public bool PlatformBoundary()
		{
            if (PlatformData.Count == 0)
            {
                return false;
            }

            if (PlatformPrevious == null)
			{
				return true;
			}

			if (PlatformNext == null)
			{
				return true;
			}

			if (PlatformData.Count == 2)
			{
				return true;
			}

			// First() throws when the next node has no platform data, so linked platform nodes
			// must carry at least one entry.
			IPlatform? platform = PlatformNext.PlatformData.First();
			// Takes the last non-null entry, or null if every entry is null.
			IPlatform? platform2 = PlatformData.LastOrDefault(node => node != null);
			if (platform != null && platform2 != null)
            {
                string name = platform.Name;
                string name2 = platform2.Name;
                if (name != name2)
                {
                    return true;
                }

                // A shared name alone is not enough: a different concrete type still marks a
                // boundary.
                if (platform.GetType() != platform2.GetType())
                {
                    return true;
                }
            }

            // If either compared entry is null, the node is not treated as a boundary.
            return false;
		}
	}
}
