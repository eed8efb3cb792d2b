// Stand-in for the colours and sizes of VectorDraw's render-wide settings
// (VectorDraw.Render.vdRenderGlobalProperties): they keep what the code sets. Own code written from
// the callers.
using System.Drawing;

namespace VectorDraw.Render
{
    public partial class vdRenderGlobalProperties
    {
        public Color CursorAxisColor { get; set; } = Color.White;
        public Color CursorPickColor { get; set; } = Color.White;
        public Color GridColor { get; set; } = Color.Gray;
        public Color GripColor { get; set; } = Color.Blue;
        public Color OsnapColor { get; set; } = Color.Yellow;
        public Color ReferenceCrossColor { get; set; } = Color.Red;
        public Color RubberBandColor { get; set; } = Color.White;
        public int CurveResolution { get; set; } = 64;
        public int GripSize { get; set; } = 10;
        public bool ShowCursor { get; set; } = true;
        public int TimerBreakForDraw { get; set; }
    }
}
