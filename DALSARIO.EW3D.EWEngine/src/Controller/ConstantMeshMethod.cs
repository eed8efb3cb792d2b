/*
 * Meshes a polygon on a uniform grid, with the configured step scaled per call and no holes
 * passed.
 */
using System.Collections.Generic;
using DALSARIO.CGAPINet;
using DALSARIO.Parameters;
using DigitalRune;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.MeshManipulator;

namespace DALSARIO.EW3D.EWEngine.Controller
{
	public class ConstantMeshMethod : IMeshMethod
	{
		public int GridStep { get; set; }

		public EngineEnum Engine { get; set; }
		public ConstantMeshMethod(int gridStep)
		{
			GridStep = gridStep;
		}

		public ElementCoordinate2D GenerateMesh(PolygonD polygonD, double scaleFactor)
		{
			return MeshGenerator.GenMesh(polygonD, new List<PolygonD>(), GetGridStep(polygonD, scaleFactor));
		}

		/// <summary>
		/// Truncates toward zero and ignores the platform: GridStep 10 with scaleFactor 1.55 gives
		/// (int)15.5 = 15.
		/// </summary>
		public int GetGridStep(PolygonD platform, double scaleFactor)
		{
			return (int)(GridStep * scaleFactor);
		}
	}
}
