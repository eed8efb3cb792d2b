/*
 * Declares the inputs for comparing terrain models in a volume calculation. These are the terrain,
 * boundaries paired with polygons, soil shrink and swell factors, top-soil removal area, platforms
 * mapped to their sub-platforms, and an input tolerance. Every member is settable, so an instance
 * is filled in by assignment.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Volume
{
    public interface IDtmComparisonOption
    {
        ElementCoordinate3D Terrain { get; set; }

        IList<Tuple<Boundary, PolygonD>> Boundaries { get; set; }

        double SoilShrinkFactor { get; set; }

        double SoilSwellFactor { get; set; }

        TopSoilRemovalArea TopSoilRemovalArea { get; set; }


        Dictionary<EWData.Platform, List<SubPlatform2>> PlatformsWithSubPlatforms { get; set; }

        /// <summary>
        /// a dtm-based calculations need tolerance to extend its range when performing computatons.
        /// </summary>
        double InputTolerance { get; set; }
    }
}
