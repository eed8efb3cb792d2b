/*
 * Whether CCF applies to both pre- and post-development (0) or to post-development only (1).
 */
using System.ComponentModel;

namespace DALSARIO.Parameters.PondCAD
{
    public enum CCFApplicabilityEnum
    {
        [Description("Apply to Pre and Post Development")] ApplyToPrePost = 0,
        [Description("Apply to Post Development only")] ApplyToPostOnly = 1,
    }
}
