/*
 * Converts the shared Unit enum into the unit enums of two drawing libraries: VectorDraw's
 * InsUnitsEnum and linearUnitsType from devDept.Geometry.
 */
#nullable enable

using System;
using devDept.Geometry;
using DALSARIO.Utilities.Measurements;
using InsUnitsEnum = VectorDraw.Professional.vdObjects.vdDocument.InsUnitsEnum;

namespace DALSARIO.MiTS.Common.UI.SF.Extensions
{
    public static class MeasurementUnitExtension
    {
        /// <summary>
        /// Maps only kilometres, inches, millimetres, feet and metres; any other Unit value throws
        /// NotImplementedException.
        /// </summary>
        public static InsUnitsEnum ToInsUnitsEnum(this Unit unit) => unit switch
        {
            Unit.Kilometer => InsUnitsEnum.Kilometers,
            Unit.Inch => InsUnitsEnum.Inches,
            Unit.Millimeter => InsUnitsEnum.Millimeters,
            Unit.Feet => InsUnitsEnum.Feet,
            Unit.Meter => InsUnitsEnum.Meters,
            _ => throw new NotImplementedException()
        };

        /// <summary>
        /// Covers the same five units as ToInsUnitsEnum, and any other value also throws
        /// NotImplementedException.
        /// </summary>
        public static linearUnitsType ToLinearUnitsType(this Unit unit) => unit switch
        {
            Unit.Kilometer => linearUnitsType.Kilometers,
            Unit.Millimeter => linearUnitsType.Millimeters,
            Unit.Inch => linearUnitsType.Inches,
            Unit.Feet => linearUnitsType.Feet,
            Unit.Meter => linearUnitsType.Meters,
            _ => throw new NotImplementedException()
        };
    }
}
