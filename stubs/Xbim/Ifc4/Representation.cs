// Stand-in for Xbim.Ifc4.RepresentationResource and Xbim.Ifc4.ProfileResource: representation
// contexts, shape representations of products, and the profiles that the callers build.
using System.Collections.Generic;
using System.Linq;
using Xbim.Common;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;

namespace Xbim.Ifc4.RepresentationResource
{
    public abstract class IfcRepresentationContext : PersistEntity
    {
        public string ContextIdentifier { get; set; }
        public string ContextType { get; set; }

        internal override IEnumerable<object> StepAttributes => new object[] { ContextIdentifier, ContextType };
    }

    public class IfcGeometricRepresentationContext : IfcRepresentationContext
    {
        public int CoordinateSpaceDimension { get; set; }
        public double? Precision { get; set; }
        public IfcPlacement WorldCoordinateSystem { get; set; }

        // + CoordinateSpaceDimension, Precision, WorldCoordinateSystem, TrueNorth
        internal override IEnumerable<object> StepAttributes
            => base.StepAttributes.Concat(new object[] { CoordinateSpaceDimension, Precision, WorldCoordinateSystem, null });
    }

    public abstract class IfcRepresentation : PersistEntity
    {
        public IfcRepresentationContext ContextOfItems { get; set; }
        public string RepresentationIdentifier { get; set; }
        public string RepresentationType { get; set; }
        public List<IfcRepresentationItem> Items { get; } = new List<IfcRepresentationItem>();

        internal override IEnumerable<object> StepAttributes
            => new object[] { ContextOfItems, RepresentationIdentifier, RepresentationType, Items };
    }

    public class IfcShapeRepresentation : IfcRepresentation
    {
    }

    public class IfcProductRepresentation : PersistEntity
    {
        public List<IfcRepresentation> Representations { get; } = new List<IfcRepresentation>();

        // Name, Description, Representations
        internal override IEnumerable<object> StepAttributes => new object[] { null, null, Representations };
    }

    public class IfcProductDefinitionShape : IfcProductRepresentation
    {
    }
}

namespace Xbim.Ifc4.ProfileResource
{
    /// <summary>
    /// This stub always writes ProfileName as $, and the fillet radii of the hollow rectangle too,
    /// whereas Xbim lets each of them be set.
    /// </summary>
    public abstract class IfcProfileDef : PersistEntity
    {
        public IfcProfileTypeEnum ProfileType { get; set; }

        // ProfileType, ProfileName
        internal override IEnumerable<object> StepAttributes => new object[] { ProfileType, null };
    }

    public class IfcArbitraryClosedProfileDef : IfcProfileDef
    {
        public IfcCurve OuterCurve { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { OuterCurve });
    }

    public abstract class IfcParameterizedProfileDef : IfcProfileDef
    {
        public IfcAxis2Placement2D Position { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { Position });
    }

    public class IfcRectangleProfileDef : IfcParameterizedProfileDef
    {
        public double XDim { get; set; }
        public double YDim { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { XDim, YDim });
    }

    public class IfcRectangleHollowProfileDef : IfcRectangleProfileDef
    {
        public double WallThickness { get; set; }

        // + WallThickness, InnerFilletRadius, OuterFilletRadius
        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { WallThickness, null, null });
    }

    public class IfcCircleProfileDef : IfcParameterizedProfileDef
    {
        public double Radius { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { Radius });
    }

    public class IfcCircleHollowProfileDef : IfcCircleProfileDef
    {
        public double WallThickness { get; set; }

        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { WallThickness });
    }
}
