using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.WaterDemand;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Networks.Data;
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Entities
{
    /// <summary>
    /// Combines the shared network node, compute node, serialization, marking and change
    /// notification contracts, so implementers must satisfy all of them together.
    /// </summary>
    public interface INode 
        : IMESSerializable,
        global::DALSARIO.Networks.Data.INode,
        NodeBranchCompute.Data.INode,
        IMarkedEntity,
        INotifyPropertyChanged,
        IExData,
        IPointEntity
    {
        double PeakFactor { get; set; }
        double FireFactor { get; set; }
        double WaterDemand { get; set; }
        double HydrantFlow { get; set; }
        /// <summary>
        /// If True, node will forced maintain assigned node head
        /// </summary>
        bool IsFixHead { get; set; }
        /// <summary>
        /// True if is hydrant, or may be used to supply water for endusers.
        /// </summary>
        bool IsHydrant { get; set; }
        /// <summary>
        /// Head level of node. Will be valid when IsFixHead = true.
        /// </summary>
        double NodeHead { get; set; }
        /// <summary>
        /// Water level of a tank. Will be valid when IsTank = true.
        /// </summary>
        double TankWaterLevel { get; set; }
        double HigherSupplyLevel { get; }
        double ILLegacy { get; }

        /// <summary>
        /// Get-only, so callers add or remove entries in this collection rather than replacing it,
        /// and observers stay attached.
        /// </summary>
        ObservableCollectionEx<WaterDemandInput> WaterDemandInputs { get; }
        bool IsManual { get; set; }
    }
}
