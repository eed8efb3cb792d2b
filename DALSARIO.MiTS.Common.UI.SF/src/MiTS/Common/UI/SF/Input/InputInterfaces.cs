using System;
using System.ComponentModel;
using System.Windows.Input;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    /// <summary>One step of user input that a tool runs; it follows the mouse while it runs.</summary>
    public interface IInputAction : INotifyPropertyChanged, IDisposable
    {
        PointD MousePosition { get; set; }
        void Execute();
    }

    /// <summary>
    /// Turns the mouse and keyboard events of the drawing view into actions. While an action waits
    /// for points the tool freezes the view's own mouse-up handling.
    /// </summary>
    public interface IInputTool : IDisposable
    {
        IInputAction ActiveAction { get; }
        IUserInputProvider InputProvider { get; set; }
        void OnMouseDown(vdMouseEventArgs e);
        bool OnMouseUp(vdMouseEventArgs e);
        void OnMouseMove(vdMouseEventArgs e);
        void OnMouseDoubleClick(vdMouseEventArgs e);
        bool OnKeyDown(Key e);
        void OnLostFocus();
        event EventHandler FreezeMouseUpEvents;
        event EventHandler<UnfreezeMouseUpEventArgs> UnfreezeMouseUpEvents;
    }

    /// <summary>The state of the modifier keys.</summary>
    public interface IKeyboard
    {
        ModifierKeys Modifiers { get; }
    }
}

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    /// <summary>The view model of an input mode that moves entities of type E.</summary>
    public interface IMoveVM<E>
    {
    }
}
