/*
 * Base for input tools that receive mouse and key events and run one IInputAction at a time.
 * DoAction freezes mouse-up handling, runs the action's Execute and then disposes it, while Escape
 * or FinishAction can end an action early. Listeners learn of freezing and unfreezing through two
 * events, and _frozen makes each unfreeze raise its event at most once per freeze.
 */
using System;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class UnfreezeMouseUpEventArgs : EventArgs
    {
        public bool SkipOneMouseUp { get; }

        public UnfreezeMouseUpEventArgs( bool skipMouseUp = true)
        {
            SkipOneMouseUp = skipMouseUp;
        }
    }
    public abstract class BaseInputTool : ObservableObject, IInputTool, IDisposable
    {
        public IInputAction ActiveAction { get => Get<IInputAction>();
            protected set => Set(value); }

        public IUserInputProvider InputProvider { get; set; }

        public virtual void OnMouseDown(vdMouseEventArgs e)
        {
        }

        public virtual bool OnMouseUp(vdMouseEventArgs e)
        {
           
            return false;
        }

        public virtual void OnMouseMove(vdMouseEventArgs e)
        {
            // Only the active action follows the mouse; when no action is running, movement is
            // ignored here.
            if (ActiveAction != null)
                ActiveAction.MousePosition = e.Location;
        }

        public virtual void OnMouseDoubleClick(vdMouseEventArgs e)
        {
        }

        protected void FinishAction()
        {
            if (ActiveAction == null) return;
            ActiveAction.Dispose();
            ActiveAction = null;
            // An early finish unfreezes without asking listeners to skip the next mouse-up.
            UnfreezeMouseUp(false);
        }

        public virtual bool OnKeyDown(Key e)
        {
            if (e == Key.Escape && ActiveAction != null)
            {
                FinishAction();
                return true;
            }

            return false;
        }

        protected void DoAction(IInputAction action)
        {
            try
            {
                FreezeMouseUp();
                ActiveAction = action;
                ActiveAction.Execute();
            }
            finally
            {
                // If ActiveAction was cleared while Execute ran, for example by FinishAction, this
                // cleanup is skipped; otherwise the action is disposed and listeners are asked to
                // skip one mouse-up.
                if (ActiveAction != null)
                {
                    ActiveAction.Dispose();
                    ActiveAction = null;
                    UnfreezeMouseUp();
                }
            }
            
        }

        protected void FreezeMouseUp()
        {
            FreezeMouseUpEvents?.Invoke(this, EventArgs.Empty);
            _frozen = true;
        }

        protected void UnfreezeMouseUp(bool skipMouseUp = true)
        {
            // Without a matching freeze nothing is raised, so repeated unfreeze calls raise the
            // event only once.
            if (!_frozen) return;
            UnfreezeMouseUpEvents?.Invoke(this, new UnfreezeMouseUpEventArgs(skipMouseUp));
            _frozen = false;
        }
        
        public event EventHandler FreezeMouseUpEvents;
        public event EventHandler<UnfreezeMouseUpEventArgs> UnfreezeMouseUpEvents;
        private bool _frozen;
        public bool IsDisposed { get; private set; }

        public virtual void Dispose()
        {
            IsDisposed = true;
            ActiveAction?.Dispose();
        }

        public virtual void OnLostFocus()
        {
        }
    }
}
