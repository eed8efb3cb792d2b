using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Entities.Storage;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    /// <summary>The inputs of a pump design: storage and pumps.</summary>
    public interface IDesignData : IMESSerializable
    {
        StorageSizing StorageSizing { get; }
        PumpDesignData PumpData { get; }
    }

    /// <summary>On-site detention checking data of a pump design.</summary>
    public interface IOSDChecking
    {
    }

    /// <summary>A discharge that depends on the water level.</summary>
    public interface IFlowRate
    {
    }

    /// <summary>How far the pump configuration has got; analysis needs ConfigureIL.</summary>
    public enum PumpConfigStage
    {
        SelectPumps,
        ConfigureIL
    }
}
