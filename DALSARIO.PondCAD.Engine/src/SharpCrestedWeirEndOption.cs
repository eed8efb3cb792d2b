/*
 * Whether a sharp crested weir has end contraction; each Description gives the display text.
 */
using System.ComponentModel;

namespace DALSARIO.PondCAD.Engine
{
    public enum SharpCrestedWeirEndOption
    {
        [Description("No End Contraction")]
        NoEndContraction,
        [Description("End Contraction")]
        EndContraction
    }
}
