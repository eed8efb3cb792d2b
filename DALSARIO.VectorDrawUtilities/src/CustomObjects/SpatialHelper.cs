/*
 * Extension that collects every object held in every node of the quad tree and flattens them into
 * one sequence with SelectMany.
 */
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    public static class SpatialHelper
	{
		public static IEnumerable<T> GetRelevantObjects<T>(this vdFigure figure, vdRender render, QuadTree<T> tree)
			where T : class, IQuadObject
		{
			return tree.GetAllNodes().SelectMany(n => n.Objects);
		}
	}
}
