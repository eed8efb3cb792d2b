/*
 * Node contracts: INode carries only a settable Mark, and IGravityNode adds ground level, depth,
 * thickness and size values.
 */
using DALSARIO;

namespace DALSARIO.NodeBranchCompute.Data
{
    public interface IGravityNode : INode
    {
        double GroundLevel { get; set; }
        double DepthBelowInvert { get; }
        double Thickness { get; }
        double FloorThickness { get; }
        double FixedSize { get; }
        double Size { get; }
    }

    public interface INode
    {
        string Mark { get; set; }
    }
}
