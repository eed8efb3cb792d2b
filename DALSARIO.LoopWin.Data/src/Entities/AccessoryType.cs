/*
 * Lists the kinds of network accessory; the members have no explicit values, so each takes its
 * position from CappedEnd at 0 to Intake at 18.
 */
namespace DALSARIO.LoopWin.Data.Entities
{
    public enum AccessoryType
    {
        CappedEnd,

        AirValve,

        PressureReducingValve,

        NonReturnValve,

        FlowMeterBypass,

        Hydrant,

        Meter,

        SamplingPoint,

        PressureControlValve,

        ButterflyValve,

        Tapping,

        Valve,

        ScourValve,

        BoosterStation,

        PumpingStation,

        ServiceReservoir,

        WaterTower,

        TreatmentWork,

        Intake,

    }
}
