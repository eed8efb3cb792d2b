/*
 * Lists accessory kinds, each pinned to an explicit integer so that any value stored as a number
 * keeps its meaning if members are reordered.
 */
namespace DALSARIO.LoopWin.Data
{
    public enum AccessoryType
    {
        CappedEnd = 0, 
        AirValve = 1, 
        PressureReducingValve = 2,
        NonReturnValve = 3,
        FlowMeterBypass =4 ,
        Hydrant =5,
        Meter =6 ,
        SamplingPoint =7 ,
        PressureControlValve =8,
        ButterflyValve =9 ,
        Tapping =10,
        Valve =11,
        ScourValve = 12,
        BoosterStation= 13,
        PumpingStation =14,
        ServiceResevoir=15,
        WaterTower=16,
        TreatmentWork=17,
        Intake=18,
    }
}
