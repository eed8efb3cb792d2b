/*
 * Declares the option enums and input-layer interfaces for drain parameters. These cover a
 * three-way cascading drain setting, choices of peak flow and drain flow method, and layer
 * contracts.
 */
namespace DALSARIO.DraNet.Data
{
    public enum CascadingDrainEnum
    {
        /// <summary>
        /// Each Description attribute holds the display text for its option.
        /// </summary>
        [System.ComponentModel.Description("Auto")]
        Auto,
        [System.ComponentModel.Description("Always Apply")]
        AlwaysApply,
        [System.ComponentModel.Description("Don't Apply")]
        DontApply,
    }
}

namespace DALSARIO.DraNet.Data.Parameters
{
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Serialization;
    using DALSARIO.MiTS.Common.Data.Parameters;

    public enum PeakFlowMethod
    {
        CatchmentAreas,
        PeakFlows,
    }

    public enum DrainFlowMethod
    {
        ConstantAverageVelocity,
        ManningEquation,
    }

    public interface DrainInputLayers
    {
        MiTS.Common.Data.Layers.ILayer Drain { get; }
    }

    public interface CatchmentInputLayers
    {
        MiTS.Common.Data.Layers.ILayer Catchment { get; }
    }

    /// <summary>
    /// Combines the drain, catchment, node and common input layers, and adds separate layers for
    /// node marks and node details.
    /// </summary>
    public interface IInputLayers : DrainInputLayers, CatchmentInputLayers, Networks.Data.NodeInputLayers, DALSARIO.MiTS.Common.Data.Parameters.IInputLayers
    {
        MiTS.Common.Data.Layers.ILayer NodeMark { get; }
        MiTS.Common.Data.Layers.ILayer NodeDetails { get; }
    }
}
