/*
 * Pairs one maximum water level with a time value; both are set at construction and can be changed
 * later.
 */
namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    public class MaxWaterLevelInfoCell
    {
        public double MaxWaterLevel { get; set; }
        public double TimeExceedMaxIL { get; set; }

        public MaxWaterLevelInfoCell(double wl, double timeExceeded)
        {
            MaxWaterLevel = wl;
            TimeExceedMaxIL = timeExceeded;
        }
    }
}
