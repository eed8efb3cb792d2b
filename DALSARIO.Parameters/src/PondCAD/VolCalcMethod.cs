/*
 * Volume calculation method. Percentage is described as "Manual Input" and TableBased as "Table
 * Based".
 */
using System.ComponentModel;


namespace DALSARIO.Parameters.PondCAD
{
    public enum VolCalcMethod
    {
        [Description("Manual Input")] Percentage,
        [Description("Table Based")] TableBased,
    }
}
