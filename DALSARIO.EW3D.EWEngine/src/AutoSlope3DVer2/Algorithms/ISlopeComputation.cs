using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    /// <summary>
    /// The old layer has some kind of mixtures on maximizing the dependencies on the Algorithm
    /// </summary>
    internal interface ISlopeComputation
    {
        /// <summary>
        /// Whether the Generator should offset the curve inward or outward to accommodate the closed area required by the meshing machine
        /// </summary>
        bool ShouldOffset { get; }

        /// <summary>
        /// The distance between successive set of horizontally parallel planes 
        /// </summary>
        double RayInterval { get; }

        /// <summary>
        /// Maximum slope iteration along the direction of platform
        /// </summary>
        int MaxRayNumber { get; }

        /// <summary>
        /// A custom requirement can be provided here, can be null to let the Computation use the polyline generated from the polyhedrons
        /// </summary>
        BoxShapeStruct BoxShapeInfo { get; }

        /// <summary>
        /// Launch the slope generation operation
        /// </summary>
        void GenerateSubPlatform();

        /// <summary>
        /// Get the respective Base Platform with the SubPlatform
        /// Slope can only propogate between components inside the same Platform 
        /// </summary>
        Dictionary<Platform, PlatformSlopeResult> Result { get; }

        /// <summary>
        /// The Transformation information of the platform
        /// </summary>
        MergePolyIntoMesh PlatformTopologyInformation { get; }

        /// <summary>
        /// Provides with the mesh information of the terrain 
        /// </summary>
        ITerrainZValueFinder TerrainZValueFinder { get; }

        /// <summary>
        /// Snap the platform to a certain angle
        /// </summary>
        double SnapToPlatformAngleR { get; set; }
    }
}
