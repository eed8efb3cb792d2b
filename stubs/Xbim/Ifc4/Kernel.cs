// Stand-in for Xbim.Ifc4.Kernel and Xbim.Ifc4.ProductExtension: the project, the site and the
// elements placed on it, with the relationships that join them.
using System.Collections.Generic;
using System.Linq;
using Xbim.Common;
using Xbim.Ifc;
using Xbim.Ifc4.GeometricConstraintResource;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Interfaces;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.RepresentationResource;

namespace Xbim.Ifc4.Kernel
{
    /// <summary>
    /// Every rooted entity gets a new globally unique id when it is created.
    /// </summary>
    public abstract class IfcRoot : PersistEntity
    {
        public string GlobalId { get; set; } = IfcGloballyUniqueId.New();
        public string Name { get; set; }
        public string Description { get; set; }

        // GlobalId, OwnerHistory, Name, Description
        internal override IEnumerable<object> StepAttributes => new object[] { GlobalId, null, Name, Description };
    }

    public abstract class IfcObjectDefinition : IfcRoot
    {
    }

    public abstract class IfcObject : IfcObjectDefinition
    {
        // + ObjectType
        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { null });
    }

    public class IfcProject : IfcObject
    {
        public List<IfcRepresentationContext> RepresentationContexts { get; } = new List<IfcRepresentationContext>();
        public IfcUnitAssignment UnitsInContext { get; set; }

        /// <summary>
        /// Assigns the units, and adds the 3D model context with its world coordinate system at the
        /// origin and a local placement on that system, which products can be placed by.
        /// </summary>
        public void Initialize(ProjectUnits units)
        {
            UnitsInContext = Instances.New<IfcUnitAssignment>(a =>
            {
                a.Units.Add(SIUnit(IfcUnitEnum.LENGTHUNIT, IfcSIUnitName.METRE));
                a.Units.Add(SIUnit(IfcUnitEnum.AREAUNIT, IfcSIUnitName.SQUARE_METRE));
                a.Units.Add(SIUnit(IfcUnitEnum.VOLUMEUNIT, IfcSIUnitName.CUBIC_METRE));
                a.Units.Add(SIUnit(IfcUnitEnum.PLANEANGLEUNIT, IfcSIUnitName.RADIAN));
            });
            var origin = Instances.New<IfcAxis2Placement3D>(p => p.Location = Instances.New<IfcCartesianPoint>(c => c.SetXYZ(0, 0, 0)));
            RepresentationContexts.Add(Instances.New<IfcGeometricRepresentationContext>(c =>
            {
                c.ContextType = "Model";
                c.CoordinateSpaceDimension = 3;
                c.Precision = 1E-05;
                c.WorldCoordinateSystem = origin;
            }));
            Instances.New<IfcLocalPlacement>(p => p.RelativePlacement = origin);
        }

        private IfcSIUnit SIUnit(IfcUnitEnum type, IfcSIUnitName name)
            => Instances.New<IfcSIUnit>(u =>
            {
                u.UnitType = type;
                u.Name = name;
            });

        /// <summary>
        /// The sites of a project are gathered in one aggregation relationship.
        /// </summary>
        public void AddSite(IfcSite site)
        {
            var rel = Instances.OfType<IfcRelAggregates>().FirstOrDefault(r => r.RelatingObject == this)
                      ?? Instances.New<IfcRelAggregates>(r => r.RelatingObject = this);
            rel.RelatedObjects.Add(site);
        }

        // + LongName, Phase, RepresentationContexts, UnitsInContext
        internal override IEnumerable<object> StepAttributes
            => base.StepAttributes.Concat(new object[] { null, null, RepresentationContexts, UnitsInContext });
    }

    public abstract class IfcProduct : IfcObject
    {
        public IfcObjectPlacement ObjectPlacement { get; set; }
        public IfcProductRepresentation Representation { get; set; }

        internal override IEnumerable<object> StepAttributes
            => base.StepAttributes.Concat(new object[] { ObjectPlacement, Representation });
    }

    public class IfcRelAggregates : IfcRoot
    {
        public IfcObjectDefinition RelatingObject { get; set; }
        public List<IfcObjectDefinition> RelatedObjects { get; } = new List<IfcObjectDefinition>();

        internal override IEnumerable<object> StepAttributes
            => base.StepAttributes.Concat(new object[] { RelatingObject, RelatedObjects });
    }

    /// <summary>
    /// The 22-character form of a GUID: its 128 bits as 2 bits and then 21 digits of 6 bits, in
    /// the digits 0-9, A-Z, a-z, _ and $.
    /// </summary>
    internal static class IfcGloballyUniqueId
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";

        internal static string New()
        {
            var bytes = System.Guid.NewGuid().ToByteArray();
            var chars = new char[22];
            int bit = 0;
            for (int i = 0; i < chars.Length; i++)
            {
                int value = 0;
                for (int n = i == 0 ? 2 : 6; n > 0; n--, bit++)
                    value = value << 1 | (bytes[bit / 8] >> (7 - bit % 8)) & 1;
                chars[i] = Digits[value];
            }
            return new string(chars);
        }
    }
}

namespace Xbim.Ifc4.ProductExtension
{
    public class IfcSite : IfcProduct
    {
        /// <summary>
        /// The elements on a site are gathered in one containment relationship.
        /// </summary>
        public void AddElement(IfcProduct element)
        {
            var rel = Instances.OfType<IfcRelContainedInSpatialStructure>().FirstOrDefault(r => r.RelatingStructure == this)
                      ?? Instances.New<IfcRelContainedInSpatialStructure>(r => r.RelatingStructure = this);
            rel.RelatedElements.Add(element);
        }

        // + LongName, CompositionType, RefLatitude, RefLongitude, RefElevation, LandTitleNumber, SiteAddress
        internal override IEnumerable<object> StepAttributes
            => base.StepAttributes.Concat(new object[] { null, null, null, null, null, null, null });
    }

    public abstract class IfcElement : IfcProduct
    {
        // + Tag
        internal override IEnumerable<object> StepAttributes => base.StepAttributes.Concat(new object[] { null });
    }

    public class IfcVirtualElement : IfcElement
    {
    }

    public class IfcRelContainedInSpatialStructure : IfcRoot
    {
        public List<IfcProduct> RelatedElements { get; } = new List<IfcProduct>();
        public IfcSite RelatingStructure { get; set; }

        internal override IEnumerable<object> StepAttributes
            => base.StepAttributes.Concat(new object[] { RelatedElements, RelatingStructure });
    }
}
