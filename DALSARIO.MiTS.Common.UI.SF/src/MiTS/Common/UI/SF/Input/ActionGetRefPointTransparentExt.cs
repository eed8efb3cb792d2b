using DALSARIO.Geometry;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using MouseEventHandler = System.Windows.Forms.MouseEventHandler;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    /// <summary>
    /// Extension method which retrieves a user point using <see cref="vdDocument"/> and <see cref="ActionGetRefPoint"/>.
    /// <see cref="ActionGetRefPointTransparent"/> is used for getting the point for actual use.
    /// </summary>
    public static class ActionGetRefPointTransparentExt
    {
        /// <summary>
        /// Blocks until the user picks a point; returns null on cancel or failure, otherwise the
        /// world-coordinate value.
        /// </summary>
        public static object GetUserRefPointTransparent(this vdDocument doc, gPoint refPoint)
        {
            var act = new ActionGetRefPointTransparent();
            // The reference point is given in user coordinates and converted to world before the
            // action uses it.
            act.ReferencePoint = doc.User2WorldMatrix.Transform(refPoint);
            act.ValuePointCS = ValuePointCoordinateSystem.World;
            doc.ActionLayout.ActionAdd(act);
            var state = act.WaitToFinish();
            if (state != StatusCode.Succeeded)
            {
                return null;
            }
            return act.Value;
        }
    }
}
