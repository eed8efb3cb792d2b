/*
 * Defines two row types tied to one level IL. One is a generic row that collects discharge values
 * of any type; the other collects double volumes. Each starts with an empty list.
 */
using System.Collections.Generic;
namespace DALSARIO.PondCAD.Data.Entities.RoutingData
{
    public class StageDischargeRowEntry<T>
    {
        public double IL { get; set; }
        public List<T> Discharges { get; }

        public StageDischargeRowEntry()
            : this(0)
        {

        }
        public StageDischargeRowEntry(double currIL)
        {
            IL = currIL;
            Discharges = new List<T>();
        }
    }

    public class StageStorageRowEntry
    {
        public double IL { get; }
        public List<double> Volumes { get; }

        public StageStorageRowEntry(double currIL)
        {
            IL = currIL;
            Volumes = new List<double>();
        }
    }
}
