/*
 * Pairs the rising and falling discharges of one pump, with each also scaled by 60 in the
 * _mCubeMin properties.
 */
namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    public struct PumpDischarge
    {
        public double Rising;
        public double Falling;

        public double Rising_mCubeMin { get { return Rising * 60; } }

        public double Falling_mCubeMin { get { return Falling * 60; } }

        public PumpDischarge(double rising, double falling)
        {
            Rising = rising;
            Falling = falling;
        }
    }
}
