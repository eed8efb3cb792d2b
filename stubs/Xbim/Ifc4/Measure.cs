// Stand-in for Xbim.Ifc4.MeasureResource, Xbim.Ifc4.Interfaces (its enums) and
// Xbim.Ifc4.SharedBldgElements: the SI units of a project and the enumerations that the entities
// use.
using System.Collections.Generic;
using Xbim.Common;
using Xbim.Ifc;
using Xbim.Ifc4.Interfaces;

namespace Xbim.Ifc4.MeasureResource
{
    public class IfcUnitAssignment : PersistEntity
    {
        public List<IfcSIUnit> Units { get; } = new List<IfcSIUnit>();

        internal override IEnumerable<object> StepAttributes => new object[] { Units };
    }

    public class IfcSIUnit : PersistEntity
    {
        public IfcUnitEnum UnitType { get; set; }
        public IfcSIUnitName Name { get; set; }

        // Dimensions (derived), UnitType, Prefix, Name
        internal override IEnumerable<object> StepAttributes => new object[] { StepFile.Derived, UnitType, null, Name };
    }
}

namespace Xbim.Ifc4.Interfaces
{
    public enum IfcSurfaceSide
    {
        BOTH
    }

    public enum IfcProfileTypeEnum
    {
        AREA
    }

    public enum IfcUnitEnum
    {
        LENGTHUNIT,
        AREAUNIT,
        VOLUMEUNIT,
        PLANEANGLEUNIT
    }

    public enum IfcSIUnitName
    {
        METRE,
        SQUARE_METRE,
        CUBIC_METRE,
        RADIAN
    }

    internal enum IfcReflectanceMethodEnum
    {
        NOTDEFINED
    }
}
