/*
 * Closes the generic key-plan table parameters over KeyPlanSummaryTableEnum and adds nothing.
 */
namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
    public class KeyPlanSummaryTable : Networks.Parameters.Detailing.KeyPlanTableParams<KeyPlanSummaryTableEnum>
    {
        public KeyPlanSummaryTable() : base() {}
    }
}
