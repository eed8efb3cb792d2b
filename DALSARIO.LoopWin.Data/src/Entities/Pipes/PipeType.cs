/*
 * Lists two pump modes, constant power or curve, and eight valve kinds, each numbered by position
 * from zero.
 */
namespace DALSARIO.LoopWin.Data.Entities.Pipes
{
    public enum PumpType
    {
        ConstantPower,
        Curve,
    }
    public enum ValveType
    {
        PressureReducing,
        PressureSustaining,
        Sluice,
        NonReturn,
        PressureBreaker,
        FlowControl,
        ThrottleControl,
        GeneralPurpose
    }
}
