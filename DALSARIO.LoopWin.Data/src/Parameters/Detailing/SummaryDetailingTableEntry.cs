/*
 * Table row for the key plan summary, keyed by KeyPlanSummaryTableEnum.
 */
namespace DALSARIO.LoopWin.Data.Parameters.Detailing
{
    public class SummaryDetailingTableEntry : SchematicPlanTableEntry<KeyPlanSummaryTableEnum>
    {
    }
}
