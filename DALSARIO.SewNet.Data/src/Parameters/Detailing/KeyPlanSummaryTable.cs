/*
 * Key-plan table parameters keyed by KeyPlanSummaryTableEnum; it adds nothing to its base.
 */
using DALSARIO.Networks.Parameters.Detailing;

namespace DALSARIO.SewNet.Data.Parameters.Detailing
{
    public class KeyPlanSummaryTable: KeyPlanTableParams<KeyPlanSummaryTableEnum>
    {
        public KeyPlanSummaryTable()
        {
        }
    }
}
