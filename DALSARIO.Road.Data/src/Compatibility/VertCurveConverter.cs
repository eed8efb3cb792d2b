/*
 * Copies a legacy vertical curve's length and K value onto a new curve and gives the curve the
 * converter's design parameters and standard type.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.Road.Data.Parameters.Design;

namespace DALSARIO.Road.Data.Compatibility
{
    public class VertCurveConverter
    {
        private readonly DesignParams.StandardType _standardType;
        private readonly DesignParams _designParamob;

        public VertCurveConverter(DesignParams designParamob, DesignParams.StandardType standardType)
        {
            _designParamob = designParamob;
            _standardType = standardType;
        }

        public void Convert(VertCurve old, VerticalCurve target)
        {
            target.Standards.Design = _designParamob;
            target.Standards.Design.DesignStandards = _standardType;
            target.Length.Length = old.VCL;
            target.Length.K = old.K;
            // The curve counts as user-defined when K differs from the minimum K. For example, K
            // 30 with minimum 25 gives true, while equal values give false, compared exactly.
            target.Length.IsUserDefined = old.K != old.MinK;
        }
    }
}
