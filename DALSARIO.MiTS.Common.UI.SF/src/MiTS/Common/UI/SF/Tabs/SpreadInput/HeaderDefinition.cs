/*
 * Holds a column's header text together with whether it is sorted and in which direction.
 */
namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public class HeaderDefinition
    {
        public string Header { get; set; }

        public bool IsSorted { get; set; }
        public bool Ascending { get; set; }
    }
}
