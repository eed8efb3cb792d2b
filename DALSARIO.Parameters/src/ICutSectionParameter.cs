/*
 * Declares cut section settings: value display, scales, automatic or fixed datum, split level, and
 * an ordered list of CutSectionLabel values.
 */
using DALSARIO.Parameters.EW3D;
using System.Collections.Generic;

namespace DALSARIO.Parameters
{
    public interface ICutSectionParameter
    {
        int ValueDisplay { get; set; }
        double HorizontalScale { get; set; }
        double VerticalScale { get; set; }
        bool AutoDatum { get; set; }
        double DatumLevel { get; set; }
        double SplitLevel { get; set; }
        List<CutSectionLabel> CutSectionLabelOrder { get; set; }
    }
}
