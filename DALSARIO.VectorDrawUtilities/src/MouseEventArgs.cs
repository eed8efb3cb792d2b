using System;
using System.ComponentModel;
using System.Windows.Forms;
using DALSARIO.Geometry;

namespace DALSARIO.VectorDrawUtilities
{
    /// <summary>
    /// JobEventArgs, base class for other
    /// Job event args
    /// </summary>
    public class JobEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The value passed as JobID is stored as JobName.
        /// </summary>
        public JobEventArgs(string JobID)
        {
            this.JobName = JobID;
        }

        public string JobName { get; }
    }


    public sealed class JobStatusEventArgs : EventArgs
    {
        public JobStatusEventArgs(string param)
        {
            Param = param;
        }

        public string Param { get; set; }
    }


    /// <summary>
    /// JobMouseDownEventArgs, class for OnJobMouseDown event
    /// </summary>
    public sealed class JobMouseDownEventArgs : JobEventArgs
    {
        /// <summary>
        /// sh and b are bit masks: 1, 2 and 4 map to Shift, Control and Alt, and to Left, Right and
        /// Middle. Example: sh = 3, b = 5 gives Shift|Control with Left|Middle.
        /// </summary>
        public JobMouseDownEventArgs(string JobID, double xp, double yp, int sh, int b) : base(JobID)
        {
            X = xp;
            Y = yp;
            // Each bit is tested on its own, so any combination is kept and higher bits are
            // ignored; zero leaves Keys.None and MouseButtons.None.
            if ((sh & 1) == 1)  //SHIFT_MASK:
                ModifierKeys |= Keys.Shift;
            if ((sh & 2) == 2)  //CTRL_MASK:
                ModifierKeys |= Keys.Control;
            if ((sh & 4) == 4)  //ALT_MASK:
                ModifierKeys |= Keys.Alt;
            if ((b & 1) == 1)  // VK_LBUTTON
                Button |= MouseButtons.Left;
            if ((b & 2) == 2)  // VK_RBUTTON
                Button |= MouseButtons.Right;
            if ((b & 4) == 4)  // VK_MBUTTON
                Button |= MouseButtons.Middle;
        }

        public double X { get; }
        public double Y { get; }

        /// <summary>
        /// A new PointD is built on each read from X and Y, which never change after construction.
        /// </summary>
        public PointD Position => new(X, Y);
        public Keys ModifierKeys { get; }
        public MouseButtons Button { get; }
    }

    /// <summary>
    /// EventArgs for JobKeyDown event
    /// </summary>
    public sealed class JobKeyDownEventArgs : KeyEventArgs
    {
        /// <summary>
        /// Initializes new instance of JobKeyEventArgs 
        /// </summary>
        /// <param name="JobName">Name of Job</param>
        /// <param name="keyData">KeyCode</param>
        public JobKeyDownEventArgs(string JobName, Keys keyData) : base(keyData)
        {
            this.JobName = JobName;
        }

        /// <summary>
        /// Gets the name of Job
        /// </summary>
        public string JobName { get; }
    }

    /// <summary>
    /// EventArgs for JobKeyPress event
    /// </summary>
    public sealed class JobKeyPressEventArgs : KeyPressEventArgs
    {
        /// <summary>
        /// Initializes new instance of JobKeyPressEventArgs 
        /// </summary>
        /// <param name="JobName">Name of Job</param>
        /// <param name="KeyAscii">Ascii code of key</param>
        public JobKeyPressEventArgs(string JobName, short KeyAscii) : base((char)KeyAscii)
        {
            this.JobName = JobName;
        }

        /// <summary>
        /// Gets the name of Job
        /// </summary>
        public string JobName { get; }
    }
    public sealed class CoordMouseMoveEventArgs : EventArgs
    {
        public CoordMouseMoveEventArgs(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
        public PointD Position => new(X, Y);
    }
    /// <summary>
    /// MouseEventArgs, class for mouse events
    /// </summary>
    public sealed class MouseEventArgs : EventArgs
    {
        /// <summary>
        /// Uses the same bit decoding for sh and b as JobMouseDownEventArgs; the two constructors
        /// must be changed together.
        /// </summary>
        public MouseEventArgs(double xp, double yp, int sh, int b)
        {
            X = xp;
            Y = yp;
            if ((sh & 1) == 1)  //SHIFT_MASK:
                ModifierKeys |= Keys.Shift;
            if ((sh & 2) == 2)  //CTRL_MASK:
                ModifierKeys |= Keys.Control;
            if ((sh & 4) == 4)  //ALT_MASK:
                ModifierKeys |= Keys.Alt;
            if ((b & 1) == 1)  // VK_LBUTTON
                Button |= MouseButtons.Left;
            if ((b & 2) == 2)  // VK_RBUTTON
                Button |= MouseButtons.Right;
            if ((b & 4) == 4)  // VK_MBUTTON
                Button |= MouseButtons.Middle;
        }

        /// <summary>
        /// WX and WY are the only settable position members and are not filled by the constructor,
        /// so they stay 0 unless the raiser assigns them.
        /// </summary>
        public int WX { get; set; }
        public int WY { get; set; }
        public double X { get; }
        public double Y { get; }
        public PointD Position => new(X, Y);
        public Keys ModifierKeys { get; }
        public MouseButtons Button { get; }
    }
    /// <summary>
    /// MouseWheelEventArgs, class for OnJobMouseWheel event
    /// </summary>
    public sealed class MouseWheelEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Flags and Delta are stored raw, with no decoding or scaling.
        /// </summary>
        public MouseWheelEventArgs(int flag, int delt, double x, double y)
        {
            Flags = flag;
            Delta = delt;
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
        public PointD Position => new(X, Y);
        public int Flags { get; }
        public int Delta { get; }
    }
    /// <summary>
    /// DrawBackgroundEventArgs, class for OnDrawBackground event
    /// </summary>
    public sealed class DrawBackgroundEventArgs : CancelEventArgs
    {
        public DrawBackgroundEventArgs(Render.VRender render)
        {
            Render = render;
        }

        public Render.VRender Render { get; }
    }
    /// <summary>
    /// DrawAfterEntityEventArgs, class for AfterEntityDraw event
    /// </summary>
    public sealed class DrawAfterEntityEventArgs : EventArgs
    {
        public DrawAfterEntityEventArgs(Render.VRender rend, Entity.VGeometry fig)
        {
            Render = rend;
            Figure = fig;
        }

        public Render.VRender Render { get; }
        public Entity.VGeometry Figure { get; }
    }
    /// <summary>
    /// EntityDrawEventArgs, class for OnEntityDraw event
    /// </summary>
    public sealed class EntityDrawEventArgs : CancelEventArgs, IDisposable
    {
        /// <summary>
        /// These args own Render and Figure: Dispose releases both, so a handler must not keep
        /// either after the args are disposed.
        /// </summary>
        public EntityDrawEventArgs(Render.VRender rend, Entity.VGeometry fig)
        {
            Render = rend;
            Figure = fig;
        }

        public Render.VRender Render { get; }
        public Entity.VGeometry Figure { get; }
        private bool disposed = false;

        /// <summary>
        /// The finalizer calls Dispose(false), which skips the managed objects and only marks the
        /// instance disposed.
        /// </summary>
        ~EntityDrawEventArgs()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls release Render and Figure only once.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Cleanup
                    Render.Dispose();
                    Figure.Dispose();
                }
                disposed = true;
            }
        }
    }

    /// <summary>
    /// eVDTimerEventArgs, class for VDTimer event
    /// </summary>
    public sealed class eVDTimerEventArgs : CancelEventArgs
    {
        public eVDTimerEventArgs(int ID)
        {
            TimerID = ID;
        }

        public int TimerID { get; }
    }
    /// <summary>
    /// DrawEventArgs, class for all Draw... event
    /// </summary>
    public sealed class DrawEventArgs : CancelEventArgs, IDisposable
    {
        /// <summary>
        /// Dispose releases Render with no guard flag, so a second Dispose call disposes Render
        /// again.
        /// </summary>
        public DrawEventArgs(Render.VRender render)
        {
            Render = render;
        }

        public Render.VRender Render { get; }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            // Cleanup 
            Render.Dispose();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// DrawAfterEventArgs, class for AfterBackgroundDraw event
    /// </summary>
    public sealed class DrawAfterEventArgs : EventArgs, IDisposable
    {
        /// <summary>
        /// Disposing these args also disposes the renderer they hold.
        /// </summary>
        public DrawAfterEventArgs(Render.VRender render)
        {
            Render = render;
        }

        public Render.VRender Render { get; }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            // Cleanup
            this.Render.Dispose();
            GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// CommandActionDrawEventArgs, class for OnCommandAction event
    /// </summary>
    public sealed class CommandActionDrawEventArgs : CancelEventArgs, IDisposable
    {
        /// <summary>
        /// Dispose releases only Render; CurrentPoint and ReferencePoint are held without being
        /// disposed.
        /// </summary>
        public CommandActionDrawEventArgs(string action, Point3D currentPt, Point3D RefPt, Render.VRender render)
        {
            Action = action;
            CurrentPoint = currentPt;
            ReferencePoint = RefPt;
            this.Render = render;
        }

        public string Action { get; }
        public Point3D CurrentPoint { get; }
        public Point3D ReferencePoint { get; }
        public Render.VRender Render { get; }
        private bool disposed = false;
        /// <summary>
        /// The finalizer skips Render, so an instance that is never disposed leaves Render alive.
        /// </summary>
        ~CommandActionDrawEventArgs()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Cleanup
                    Render.Dispose();
                }
                disposed = true;
            }
        }
    }

    /// <summary>
    /// CommandIDEventArgs, class for all EditorCommand... event
    /// </summary>
    public sealed class CommandIDEventArgs : EventArgs
    {
        public CommandIDEventArgs(int commandid)
        {
            CommandID = commandid;
        }

        public int CommandID { get; }
    }

    /// <summary>
    /// ScrollViewEventArgs, class for OnScrollView event
    /// </summary>
    public sealed class ScrollViewEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Dx and Dy are the scroll offsets; setting Cancel lets a handler block the scroll.
        /// </summary>
        public ScrollViewEventArgs(double dx, double dy)
        {
            Dx = dx;
            Dy = dy;
        }

        public double Dx { get; }
        public double Dy { get; }
    }

    /// <summary>
    /// SizeWindowEventArgs, class for OnSizeWindow event
    /// </summary>
    public sealed class SizeWindowEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Cx and Cy are the new window size; setting Cancel lets a handler reject the resize.
        /// </summary>
        public SizeWindowEventArgs(int cx, int cy)
        {
            Cx = cx;
            Cy = cy;
        }

        public int Cx { get; }
        public int Cy { get; }
    }
}
