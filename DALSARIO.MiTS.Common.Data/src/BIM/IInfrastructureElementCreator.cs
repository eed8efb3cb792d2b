using DALSARIO.MiTS.Common.Data.Entities;
using Xbim.Ifc4.Kernel;

namespace DALSARIO.MiTS.Common.Data.BIM
{
    /// <summary>
    /// Creates the building-model products of one kind of entity in the model it was given.
    /// </summary>
    public interface IInfrastructureElementCreator
    {
        Tuple<BIMExportFullResult, IList<IfcProduct>> Create();
    }
}
