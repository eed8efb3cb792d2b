/*
 * Weir coefficient is either auto-calculated (0) or a constant (1).
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum WeirCoefficientMethod
    {
         [Description("Autocalculate")]AutoCalculate,
        [Description("Constant")]Constant,
    }
}
