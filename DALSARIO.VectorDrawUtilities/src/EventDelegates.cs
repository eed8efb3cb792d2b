/*
 * Declares event handler delegates for timers, job input and status, commands, scrolling, drawing,
 * window sizing and the mouse. Each takes the sender and an event argument type named after the
 * delegate, except JobLoopHandler.
 */
using System.Windows.Forms;


namespace DALSARIO.VectorDrawUtilities
{
	public delegate void eVDTimerHandler(object sender, eVDTimerEventArgs e);
	public delegate void JobKeyPressHandler(object sender, JobKeyPressEventArgs e);
    public delegate void JobKeyDownHandler(object sender, JobKeyDownEventArgs e);
    public delegate void JobStatusHandler(object sender, JobStatusEventArgs e);
    public delegate void JobMouseDownHandler(object sender, JobMouseDownEventArgs e);
    /// <summary>
    /// JobLoopHandler takes the general JobEventArgs rather than an argument type of its own.
    /// </summary>
    public delegate void JobLoopHandler(object sender, JobEventArgs e);
    public delegate void CommandIDHandler(object sender, CommandIDEventArgs e);
    public delegate void ScrollViewHandler(object sender, ScrollViewEventArgs e);
    public delegate void DrawBackgroundHandler(object sender, DrawBackgroundEventArgs e);
    public delegate void DrawAfterHandler(object sender, DrawAfterEventArgs e);
    public delegate void DrawAfterEntityHandler(object sender, DrawAfterEntityEventArgs e);
    public delegate void SizeWindowHandler(object sender, SizeWindowEventArgs e);
    /// <summary>
    /// Inside this namespace, the name MouseEventHandler means this delegate and not the Windows
    /// Forms one, because names declared in the namespace take precedence over the using directive.
    /// </summary>
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void CoordMouseMoveHandler(object sender, CoordMouseMoveEventArgs e);
    public delegate void MouseWheelHandler(object sender, MouseWheelEventArgs e);
    public delegate void DrawHandler(object sender, DrawEventArgs e);
    public delegate void CommandActionDrawHandler(object sender, CommandActionDrawEventArgs e);
    public delegate void EntityDrawHandler(object sender, EntityDrawEventArgs e);
}
