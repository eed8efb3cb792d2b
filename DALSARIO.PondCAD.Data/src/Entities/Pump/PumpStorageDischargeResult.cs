/*
 * Collects a list of storages and a list of per-pump discharges for one water level IL and totals
 * them on demand. The _mCubeMin totals are the sums multiplied by 60.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    public class PumpStorageDischargeResult
    {
        public double IL { get; }

        public List<double> Storages { get; set; }

        /// <summary>
        /// Empty lists give totals of 0. Totals are recomputed on every read, so later additions to
        /// the lists show up.
        /// </summary>
        public double TotalStorage
        {
            get { return Storages.Sum(); }
        }

        public List<PumpDischarge> PumpDischarges { get; set; }

        public double TotalDischargeRising
        {
            get
            {
                return PumpDischarges.Sum(c => c.Rising);
            }
        }

        public double TotalDischargeRising_mCubeMin
        {
            get
            {
                return TotalDischargeRising * 60;
            }
        }

        public double TotalDischargeFalling
        {
            get
            {
                return PumpDischarges.Sum(c => c.Falling);
            }
        }

        public double TotalDischargeFalling_mCubeMin
        {
            get
            {
                return TotalDischargeFalling * 60;
            }
        }

        public PumpStorageDischargeResult(double il)
        {
            IL = il;
            PumpDischarges = new List<PumpDischarge>();
            Storages = new List<double>();
        }
    }
}
