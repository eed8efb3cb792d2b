/*
 * Provides the base for interactive editing tools bound to a form of type T. Derived tools
 * override the empty virtual mouse, drawing, window-select and drag handlers and the Delete,
 * SelectAll and ClearAll actions they support. A Windows Forms timer created with the tool calls
 * TimerTick when the interval is positive, and Dispose stops that timer. The capability flags
 * start false and only subclasses can raise them, while callers can set OrthoMode and
 * DragDropObject.
 */
using System;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;
using DALSARIO.Geometry;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Constants;
using IDisposable = System.IDisposable;

namespace DALSARIO.OutputBase.Edit
{
    #region ToolBase
    public abstract class ToolBase<T>:IDisposable where T:Form
    {
        public T ActiveForm { get; private set; }
        private Timer timer = new Timer();
        /// <summary>
        /// Ticks are subscribed and the timer started only for a positive interval. For any other
        /// interval TimerTick is never raised.
        /// </summary>
        public ToolBase(T frm, int timerInterval)
        {
            ActiveForm = frm;
            timer.Interval = timerInterval;
            if (timerInterval > 0)
            {
                timer.Tick += TimerTick;
                timer.Start();
            }
            // Every optional capability starts off. A subclass turns one on through the protected
            // setter.
            WindowSelectSupported = false;
            OrthoModeSupported = OrthoMode = false;
            DragDropSupported = false;
        }

        #region Tool Events

        public virtual void TimerTick(object sender, EventArgs e) { }
        public virtual void MouseUp(object sender, MouseEventArgs e) { }
        public virtual void MouseMove(object sender, MouseEventArgs e) { }
        public virtual void MouseDoubleClick(object sender, EventArgs e) { }
        public virtual void DrawAfter(object sender, vdRender render) { }
        public virtual void WindowSelect(RectangleD rect, bool coverAll) { }
        public virtual void MouseDown(object sender, MouseEventArgs e) { }
        public virtual void DragingObject(object sender,System.Windows.Forms.MouseEventArgs e) { }
        #endregion
        #region Tool Properties
        public virtual bool WindowSelectSupported { get; protected set; }
        public virtual bool OrthoModeSupported { get; protected set; }
        public virtual bool OrthoMode { get; set; }
        public virtual bool DragDropSupported { get; protected set; }
        public object DragDropObject { get; set; }
        #endregion
        #region Edit Actions
        public virtual void Delete() { }
        public virtual void SelectAll() { }
        public virtual void ClearAll() { }
        #endregion

        /// <summary>
        /// Stops the timer and detaches TimerTick. Overrides need to call this base method, or the
        /// timer keeps raising ticks for a disposed tool.
        /// </summary>
        public virtual void Dispose()
        {
            timer.Stop();
            timer.Tick -= TimerTick;
            timer = null;
        }
    }
    #endregion ToolBase
}
