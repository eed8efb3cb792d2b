using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Volume
{
    /// <summary>
    /// The inputs of a DTM comparison, single or multi-stage, as the caller fills them in.
    /// </summary>
    public class DtmComparisonOption : MultiStage.IMultiDtmComparisonOption
    {
        public ElementCoordinate3D Terrain { get; set; }
        /// <summary>
        /// Boundaries and PlatformsWithSubPlatforms start empty; Terrain, TopSoilRemovalArea and
        /// IntermediatePlatforms stay null and the tolerance 0 until set.
        /// </summary>
        public IList<Tuple<Boundary, PolygonD>> Boundaries { get; set; } = new List<Tuple<Boundary, PolygonD>>();
        public double SoilShrinkFactor { get; set; }
        public double SoilSwellFactor { get; set; }
        public TopSoilRemovalArea TopSoilRemovalArea { get; set; }
        public Dictionary<EWData.Platform, List<SubPlatform2>> PlatformsWithSubPlatforms { get; set; } = new Dictionary<EWData.Platform, List<SubPlatform2>>();
        public double InputTolerance { get; set; }
        public IntermediatePlatformCollection IntermediatePlatforms { get; set; }
    }
}
