/*
 * Drain node contract that merges the serialization, network, compute, marking, extra-data and
 * point-entity interfaces with change notification, and adds ILLegacy and IterateILLegacy.
 */
namespace DALSARIO.DraNet.Data
{
    using DALSARIO.Library.Serialization;
    using DALSARIO.Networks.Data;
    using DALSARIO.NodeBranchCompute.Data;
    using DALSARIO.MiTS.Common.Data;
    using DALSARIO.MiTS.Common.Data.Entities;
    using System.ComponentModel;

    public interface INode : IMESSerializable, Networks.Data.INode, NodeBranchCompute.Data.INode, IMarkedEntity, INotifyPropertyChanged, IExData, IPointEntity
    {
        double ILLegacy { get; }
        bool IterateILLegacy { get; }
    }
}
