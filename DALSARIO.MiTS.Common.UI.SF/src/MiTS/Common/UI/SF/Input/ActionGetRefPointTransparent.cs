using DALSARIO.Geometry;
using VectorDraw.Actions;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    /// <summary>
    /// <see cref="ActionGetRefPoint"/> which hides the rubber line.
    /// </summary>
    public class ActionGetRefPointTransparent : ActionGetRefPoint
    {
        /// <summary>
        /// Hides the rubber line drawn from the reference point.
        /// </summary>
        public override bool HideRubberLine => true;
        
    }
}
