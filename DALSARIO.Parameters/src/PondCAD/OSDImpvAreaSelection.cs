/*
 * Whether the OSD area input is given in hectares (0) or as a percentage (1).
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum OSDImpvAreaSelection
    {
        [Description("In Hectare (ha)")]
        Hectare,
        [Description("In Percentage (%)")]
        Percentage
    }
}
