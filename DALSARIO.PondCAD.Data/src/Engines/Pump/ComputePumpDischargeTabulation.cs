/*
 * Fills the stage–discharge table for pumps: at each stage, every pump pair contributes one
 * PumpDischarge holding the rising and the falling discharge computed at that level.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.PondCAD.Data.Engines.Discharge;
using DALSARIO.PondCAD.Data.Entities.Culvert;
using DALSARIO.PondCAD.Data.Entities.Pump;
using DALSARIO.PondCAD.Data.Entities.RoutingData;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Data.Engines.Pump
{
    public class ComputePumpDischargeTabulation : ComputeDischargeTabulation<PumpDischarge, PumpPair>
    {

        public ComputePumpDischargeTabulation(List<PumpPair> data, ILParam ilParam) : base(data, ilParam)
        {
        }

        protected override PumpDischarge StageDischargeCompute(PumpPair pumpdata, double currIL) =>
            new PumpDischarge(pumpdata.Rising.ComputeCharges(currIL), pumpdata.Falling.ComputeCharges(currIL));
    }
}
