/*
 * Base for a single input step run by an input tool: it keeps the latest mouse position as an
 * observable property and holds the provider that supplies user input.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public abstract class BaseInputAction : ObservableObject, IInputAction
    {
        public abstract void Execute();

        public PointD MousePosition
        {
            get => Get<PointD>();
            set => Set<PointD>(value);
        }

        protected IUserInputProvider InputProvider { get; }

        protected BaseInputAction(IUserInputProvider inputProvider)
        {
            InputProvider = inputProvider;
        }
        
        protected bool IsDisposed { get; private set; }
        public virtual void Dispose()
        {
            // Disposing cancels whatever the provider is still running before the action is marked
            // as disposed.
            InputProvider?.CancelCurrentAction();
            IsDisposed = true;
        }
    }
}
