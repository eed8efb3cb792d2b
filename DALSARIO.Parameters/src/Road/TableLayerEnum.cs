/*
 * Road table entries, numbered implicitly from DeflectionAngle (0) to SuperEelvation (18). Each
 * Description holds a short symbol, such as Δ for DeflectionAngle and Rc for Radius. Os, Oc and Ac
 * carry the Greek symbols θs, θc and Δc in their descriptions.
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.Road
{
    public enum TableLayerEnum
    {
        [Description("Δ")] DeflectionAngle = 0,
        [Description("Rc")] Radius,
        [Description("Ls")] Spiral_Length, 
        [Description("Ts")] Tangent_Distance, 
        [Description("θs")] Os, 
        [Description("θc")] Oc,
        [Description("Xs")] Xs, 
        [Description("Ys")] Ys, 
        [Description("LC")] LongChord, 
        [Description("LT")] LongTangentSpiral, 
        [Description("ST")] ShortTangentSpiral, 
        [Description("p")] p, 
        [Description("k")] k,
        [Description("Es")] Es,
        [Description("Dc")] Dc, 
        [Description("Δc")] Ac, 
        [Description("Lc")] Lc, 
        [Description("SPEED")] Speed, 
        [Description("SE")] SuperEelvation,
    }
}
