/*
 * Warning kinds an analysis can record, each with display text in a Description attribute.
 */
using System.ComponentModel;
namespace DALSARIO.SewNet.SewNetEngine.AnalysisStates
{
    /// <summary>
    /// WarningState stores these values as ints and Manhole starts at 0 by default, so member order
    /// is the stored meaning and must stay as it is.
    /// </summary>
    public enum WarningItem
    {
        [Description("Manhole Depth is out of range!")]
        Manhole,
        [Description("Sewer Start Node IL less than minimum depth")]
        SewerStartILLessThanMin,
        [Description("Sewer End Node IL less than minimum depth")]
        SewerEndILLessThanMin,
        [Description("Sewer Start Node IL more than maximum depth")]
        SewerStartILMoreThanMax,
        [Description("Sewer End Node IL more than maximum depth")]
        SewerEndILMoreThanMax,
        [Description("Current diameter is smaller than diameter of upstream sewer.")]
        Diameter,
        [Description("Insufficient sewer cover!")]
        MinCover
    }
}
