/*
 * Yields the inherited warning-message geometry only in Normal drawing mode and only when the
 * context's WarningMessage flag is set. In every other case it yields nothing.
 */
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.EW3D.EWReport.View.CutSectionView2;
using DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers;
using DALSARIO.Parameters.EW3D;
using DALSARIO.VectorDrawUtilities.Entity;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Report.CutSection
{
    public class InputWarningMessageDrawer : WarningMessageDrawerBase, ICutSectionDrawer<RoadDrawingContext>
    {
        public IEnumerable<VGeometry> Draw(RoadDrawingContext context)
        {
            if (context.DrawMode != DrawingMode.Normal) yield break;
            if (context.WarningMessage)
                yield return ShowWarningMessage(context);
        }
    }
}
