/*
 * Maps an older-format building layout onto a new Building, copying each flag, margin, garage,
 * setback and pad-slope setting straight across under the same name. The only reshaping is the pad
 * type, which is cast through byte, and the footprint, which is rebuilt from its point list.
 */
using System;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Compatibility
{
    /// <summary>
    /// Copies an older-format building layout field by field into a Building.
    /// </summary>
    class BuildingConverter
    {
        public EW3D.Data.Entities.Building Convert(DALSARIO.EW3D.EWData.MidPoints.BuildingLayout buildingLayout)
        {
            // A new Building is made on each call. A null buildingLayout or a null FootPrint
            // throws NullReferenceException when its members are read.
            Building building = new Building();
            // The type passes through byte, so the two enums must share the same numeric values.
            building.Type = (PadType)(byte)buildingLayout.Type;
            building.IsChange = buildingLayout.IsChange;
            building.IsDrain = buildingLayout.IsDrain;
            building.IsSlopeCalc = buildingLayout.IsSlopeCalc;
            building.HasGaragePad = buildingLayout.HasGaragePad;
            building.HasAbsGradeElevation = buildingLayout.HasAbsGradeElevation;
            // Only the footprint points are carried over into a new Polygon2D.
            building.FootPrint = new PolygonD(buildingLayout.FootPrint.PointList);
            // Elevation is copied even when HasElevation is false, so the two keep exactly the
            // pairing they had in the older layout.
            building.HasElevation = buildingLayout.HasElevation;
            building.Elevation = buildingLayout.Elevation;
            building.LengthHalfWidthMargin = buildingLayout.LengthHalfWidthMargin;
            building.BuildingToMargin = buildingLayout.BuildingToMargin;
            building.DrainOfPad = buildingLayout.DrainOfPad;
            building.GarageAreaMargin = buildingLayout.GarageAreaMargin;
            building.GarageDepth = buildingLayout.GarageDepth;
            building.GarageElevationDecreaseLength = buildingLayout.GarageElevationDecreaseLength;
            building.GarageFloorElevDecrease = buildingLayout.GarageFloorElevDecrease;
            building.GarageLength = buildingLayout.GarageLength;
            building.HasSetBack = buildingLayout.HasSetBack;
            building.PadConstHeight = buildingLayout.PadConstHeight;
            building.PadDwellELevMargin = buildingLayout.PadDwellELevMargin;
            building.PadSetbackDepth = buildingLayout.PadSetbackDepth;
            building.PadSlope1InHorizontal = buildingLayout.PadSlope1InHorizontal;
            building.PadSlope2InVertical = buildingLayout.PadSlope2InVertical;
            building.PadSlope = buildingLayout.PadSlope;
            // Nothing is checked or derived here, so any out-of-range value in the layout reaches
            // the Building unchanged.
            return building;
        }
    }
}
