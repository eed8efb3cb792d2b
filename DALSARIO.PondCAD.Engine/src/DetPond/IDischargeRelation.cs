/*
 * Exposes four settable numeric values, Stage, H, Q and TotalDischarge, and inherits the
 * IMESSerialize contract.
 */
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public interface IDischargeRelation : IMESSerialize
    {
        double Stage { get; set; }
        double H { get; set; }
        double Q { get; set; }
        double TotalDischarge { get; set; }
    }
}
