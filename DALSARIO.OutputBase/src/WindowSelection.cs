/*
 * Tracks a rubber-band window drag from mouse events. A mouse-down arms the drag. It becomes a
 * real drag only after the pointer moves more than a tolerance away, which keeps a plain click
 * from becoming a window. After that the end corner follows the mouse. Mouse-up returns the
 * rectangle when it has real size and null otherwise.
 */
using System.Drawing;
using Syncfusion.Windows.Forms.Tools;
using DALSARIO.Geometry;
using DALSARIO.OutputBase;

namespace DALSARIO.OutputBase
{
    public class WindowSelection
    {
        public enum DragState
        {
            BeginDrag = 0,
            Dragging,
            EndDrag
        }

        /// <summary>
        /// Starts at EndDrag, so mouse moves before any mouse-down do nothing.
        /// </summary>
        public DragState State { get; private set; } = DragState.EndDrag;
        private PointD windowSelectStart = PointD.Empty;
        private PointD windowSelectEnd = PointD.Empty;

        public RectangleD Rectangle
        {
            get { return new RectangleD(windowSelectStart, windowSelectEnd); }
        }

        public bool RightToLeft
        {
            // True when the drag went leftward from its start point.
            get { return windowSelectStart.X > windowSelectEnd.X; }
        }

        public void OnMouseDown(PointD position)
        {
            State = DragState.BeginDrag;
            windowSelectStart = position;
        }

        /// <summary>
        /// Returns a rectangle only when a drag is in progress, the corners are more than tolerance
        /// apart and they differ in both X and Y. The end corner is the one last set by
        /// OnMouseMove. In every other case it returns null.
        /// </summary>
        public RectangleD OnMouseUp(PointD position, double tolerance)
        {
            if (State == DragState.Dragging)
            {
                if (windowSelectStart.Distance(windowSelectEnd) > tolerance && windowSelectStart.X != windowSelectEnd.X && windowSelectStart.Y != windowSelectEnd.Y)
                {
                    State = DragState.EndDrag;
                    return new RectangleD(windowSelectStart, windowSelectEnd);
                }
            }
            else
            {
                State = DragState.EndDrag;
            }
            return null;
        }

        public void OnMouseMove(PointD position, double tolerance)
        {
            if (State == DragState.Dragging)
            {
                windowSelectEnd = position;
            }
            else if (State == DragState.BeginDrag && windowSelectStart.Distance(position) > tolerance)
            {
                windowSelectEnd = position;
                State = DragState.Dragging;
            }
        }

        public void Clear()
        {
            // Only the state is reset. The stored corners remain, so Rectangle still returns the
            // last window.
            State = DragState.EndDrag;
        }
    }
}
