/*
 * Gives the base label order converter the EnumUtils display name of each CutSectionLabel.
 */
using DALSARIO.Utilities.Utils;

namespace DALSARIO.Parameters.EW3D.Editors
{
    internal class CutSectionLabelOrderConverter : DALSARIO.Parameters.Editors.BaseLabelOrderConverter<CutSectionLabel>
    {
        protected override string GetName(CutSectionLabel item)
        {
            return DALSARIO.Utilities.Utils.EnumUtils.Name(item);
        }
    }
}
