/*
 * Units for water demand: imperial or US gallons per day, or litres per day.
 */
namespace DALSARIO.Parameters.LoopWin
{
    public enum WaterDemandUnit { ImperialGallonPerDay, USGallonPerDay, LiterPerDay }
}
