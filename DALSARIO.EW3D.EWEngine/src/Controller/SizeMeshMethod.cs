/*
 * Meshes a single polygon, with no holes, using a grid step derived from a target element size.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.Controller
{
    public class SizeMeshMethod:IMeshMethod
    {
        public double MeshSize { get; set; }
        public EngineEnum Engine { get ; set ; }
        public SizeMeshMethod(double meshSize)
        {
            MeshSize = meshSize;
        }

        public ElementCoordinate2D GenerateMesh(PolygonD polygonD, double scaleFactor)
        {
            return MeshGenerator.GenMesh(polygonD, new List<PolygonD>(), GetGridStep(polygonD, scaleFactor));
        }


        /// <summary>
        /// Step = ceiling(sqrt(area) × scaleFactor / MeshSize), and never less than 1. For an area
        /// of 400, scale 1 and MeshSize 3: 20 / 3 ≈ 6.67, which gives 7.
        /// </summary>
        public int GetGridStep(PolygonD platform, double scaleFactor)
        {
            var lengthScale = Math.Sqrt(platform.Area);
            return Math.Max(1, 
                (int)Math.Ceiling(lengthScale * scaleFactor/MeshSize));
        }
    }
}
