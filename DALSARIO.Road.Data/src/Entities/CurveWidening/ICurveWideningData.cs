/*
 * Describes a source of curve widening values: which table it uses, a minimum widening, and a
 * lookup by vehicle, lane count, road width, design speed and radius.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.CurveWidening
{
    public interface ICurveWideningData : IMESSerializable
    {
        CurveWideningTableOption WideningTableOption { get; }
        double MinimumWidening { get; }
        double LookUp(VehicleType vehicle, int nrOfLanes, double roadWidth, double designSpeed, double radius);
    }
    /// <summary>
    /// Each table option carries a display description.
    /// </summary>
    public enum CurveWideningTableOption
    {
        [System.ComponentModel.DescriptionAttribute("Exhibit 3-47, AASHTO 2004")]
        AASHTO2004 = 0,
        [System.ComponentModel.DescriptionAttribute("REAM GL 2/2002")]
        REAMGL2002 = 1
    }
}
