/*
 * Lists named operations, each tagged with a readable Description attribute.
 */
using System.ComponentModel;

namespace DALSARIO.Civil3DIntegrator
{
    public enum C3DLackingAPI
    {
        [Description("On Swap Pressure Parts")] SwapPressurePart,
    }
}
