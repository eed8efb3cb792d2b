/*
 * Design vehicles; RoadStringConverter matches legacy vehicles to these by name.
 */
namespace DALSARIO.Road.Data.Entities.CurveWidening
{

    public enum VehicleType
    {
        SU = 0,
        WB12,
        WB15,
        WB19,
        WB20,
        WB20D,
        WB30T,
		WB33D,
	}
}
