/*
 * Input action that holds the start point and drawing scale of a window selection; it is created
 * without an input provider, and Execute does nothing.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class WindowSelectAction : BaseInputAction
    {
        public PointD WindowStart { get; }

        public DrawingScale Scale { get; }

        public WindowSelectAction(PointD windowStart, DrawingScale scale) : base(null)
        {
            this.WindowStart = windowStart;
            this.Scale = scale;
        }

        public override void Execute()
        {
        }
    }
}
