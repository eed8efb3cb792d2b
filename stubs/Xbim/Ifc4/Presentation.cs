// Stand-in for Xbim.Ifc4.PresentationAppearanceResource and
// Xbim.Ifc4.PresentationOrganizationResource: colours, surface and curve styles, and styled
// presentation layers.
using System.Collections.Generic;
using System.Linq;
using Xbim.Common;
using Xbim.Ifc;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.PresentationAppearanceResource;

namespace Xbim.Ifc4.PresentationAppearanceResource
{
    public abstract class IfcPresentationItem : PersistEntity
    {
    }

    public abstract class IfcColourSpecification : IfcPresentationItem
    {
        public string Name { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { Name };
    }

    /// <summary>
    /// Red, green and blue as fractions from 0 to 1.
    /// </summary>
    public class IfcColourRgb : IfcColourSpecification
    {
        public double Red { get; set; }
        public double Green { get; set; }
        public double Blue { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { Red, Green, Blue });
    }

    public class IfcSurfaceStyleShading : IfcPresentationItem
    {
        public IfcColourRgb SurfaceColour { get; set; }

        // SurfaceColour, Transparency
        internal override IEnumerable<object> StepAttributes => new object[] { SurfaceColour, null };
    }

    /// <summary>
    /// Only the two diffuse colours can be set here. The other rendering attributes are always
    /// written as $, and ReflectanceMethod as NOTDEFINED, whereas Xbim has a property for each of
    /// them.
    /// </summary>
    public class IfcSurfaceStyleRendering : IfcSurfaceStyleShading
    {
        public IfcColourRgb DiffuseColour { get; set; }
        public IfcColourRgb DiffuseTransmissionColour { get; set; }

        // + DiffuseColour, TransmissionColour, DiffuseTransmissionColour, ReflectionColour,
        //   SpecularColour, SpecularHighlight, ReflectanceMethod
        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[]
            { DiffuseColour, null, DiffuseTransmissionColour, null, null, null, IfcReflectanceMethodEnum.NOTDEFINED });
    }

    public abstract class IfcPresentationStyle : PersistEntity
    {
        public string Name { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { Name };
    }

    public class IfcSurfaceStyle : IfcPresentationStyle
    {
        public IfcSurfaceSide Side { get; set; }
        public List<IfcPresentationItem> Styles { get; } = new List<IfcPresentationItem>();

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { Side, Styles });
    }

    public class IfcCurveStyle : IfcPresentationStyle
    {
        public IfcColourSpecification CurveColour { get; set; }

        // + CurveFont, CurveWidth, CurveColour, ModelOrDraughting
        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { null, null, CurveColour, null });
    }
}

namespace Xbim.Ifc4.PresentationOrganizationResource
{
    public class IfcPresentationLayerAssignment : PersistEntity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<IfcRepresentationItem> AssignedItems { get; } = new List<IfcRepresentationItem>();

        // Name, Description, AssignedItems, Identifier
        internal override IEnumerable<object> StepAttributes => new object[] { Name, Description, AssignedItems, null };
    }

    /// <summary>
    /// LayerBlocked, which no caller sets, is written as unknown.
    /// </summary>
    public class IfcPresentationLayerWithStyle : IfcPresentationLayerAssignment
    {
        public bool LayerOn { get; set; }
        public bool LayerFrozen { get; set; }
        public List<IfcPresentationStyle> LayerStyles { get; } = new List<IfcPresentationStyle>();

        internal override IEnumerable<object> StepAttributes
            => base.StepAttributes.Concat(new object[] { LayerOn, LayerFrozen, StepFile.Unknown, LayerStyles });
    }
}
