/*
 * OSD table Q check: no checking (0) or against PSD (1).
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum OSDTableQChecking
    {
        [Description("No checking")]NoChecking,
        [Description("Against PSD")]AgainstPSD,
    }
}
