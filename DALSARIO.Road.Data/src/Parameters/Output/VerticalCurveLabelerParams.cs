/*
 * Table settings keyed by the vertical curve labeler enumeration, adding nothing to the generic
 * base.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Parameters.Road;

namespace DALSARIO.Road.Data.Parameters.Output
{
    public class VerticalCurveLabelerParams : TableParams<VerticalCurveLabelerEnum>
    {
        public VerticalCurveLabelerParams() { }
    }
}
