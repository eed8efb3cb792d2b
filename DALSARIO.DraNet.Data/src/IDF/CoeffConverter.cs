/*
 * Extension methods that copy the coefficients an engine FCDetail holds for one ARI into a new
 * data-layer object. One overload handles the MSMA2 format and returns Coeffs2; the other handles
 * the first format and returns Coeffs.
 */
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.DraNet.Data.IDF
{
    public static class CoeffConverter
    {
        public static Coeffs2 Coefficient(this PondCAD.Engine.IDF_MSMA2.FCDetail fcDetail, ARIValues ari)
        {
            var retval = new Coeffs2();
            retval.CopyFrom(fcDetail.coef[ari]);
            return retval;
        }

        public static Coeffs Coefficient(this PondCAD.Engine.IDF.FCDetail fcDetail, ARIValues ari)
        {
            var retval = new Coeffs()
            {
                a = fcDetail.Coefficients[ari].a,
                b = fcDetail.Coefficients[ari].b,
                c = fcDetail.Coefficients[ari].c,
                d = fcDetail.Coefficients[ari].d
            };
            return retval;
        }
    }
}
