using DALSARIO.MiTS.Common.Data.Entities;
using Xbim.Common.Step21;
using System.Collections.Generic;
using System.Linq;
using Xbim.Ifc;

namespace DALSARIO.MiTS.Common.Data.BIM
{
    /// <summary>
    /// A converter with no element creators, so an export holds only the project and site.
    /// </summary>
    public class DummyIfcConverter : IfcConverter
    {
        /// <summary>
        /// The schema is IFC4, matching the Ifc4 types the base class builds its model with.
        /// </summary>
        public override XbimSchemaVersion SchemaVersion => XbimSchemaVersion.Ifc4;
        protected override IEnumerable<IInfrastructureElementCreator> GetEntityCreators(IfcStore model, Dictionary<string, bool?> options)
        {
            return Enumerable.Empty<IInfrastructureElementCreator>();
        }
    }
}
