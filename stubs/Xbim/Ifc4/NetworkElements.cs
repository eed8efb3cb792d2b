// Stand-in additions for Xbim.Ifc4 that the pipe networks' BIM export creates: the civil element
// of each edge, its extruded solids and their colour. DateTimeResource and PropertyResource are
// named by the callers' usings only. Own code written from the callers.
using System.Collections.Generic;
using Xbim.Common;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.ProfileResource;

namespace Xbim.Ifc4.ProductExtension
{
    public class IfcCivilElement : IfcElement
    {
    }
}

namespace Xbim.Ifc4.GeometricModelResource
{
    /// <summary>
    /// A profile swept along ExtrudedDirection for Depth, placed by Position.
    /// </summary>
    public class IfcExtrudedAreaSolid : IfcGeometricRepresentationItem
    {
        public IfcProfileDef SweptArea { get; set; }
        public IfcAxis2Placement3D Position { get; set; }
        public IfcDirection ExtrudedDirection { get; set; }
        public double Depth { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { SweptArea, Position, ExtrudedDirection, Depth };
    }
}

namespace Xbim.Ifc4.PresentationAppearanceResource
{
    /// <summary>
    /// Gives a representation item its styles.
    /// </summary>
    public class IfcStyledItem : IfcRepresentationItem
    {
        public IfcRepresentationItem Item { get; set; }
        public List<IfcPresentationStyle> Styles { get; } = new List<IfcPresentationStyle>();
        public string Name { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { Item, Styles, Name };
    }
}

namespace Xbim.Ifc4.DateTimeResource
{
    internal static class Placeholder
    {
    }
}

namespace Xbim.Ifc4.PropertyResource
{
    internal static class Placeholder
    {
    }
}
