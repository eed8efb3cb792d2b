/*
 * Whether the primary Q check compares against PSD only (0) or against the lesser of PSD and QPre
 * (1).
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum OSDSwinburneQPrimaryChecking
    {
        [Description("Against PSD only")]AgainstPSDOnly = 0,
        [Description("Against the lesser of PSD and QPre")]AgainstPSDAndQPre = 1
    }
}
