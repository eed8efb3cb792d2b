/*
 * Base tool that selects entities from a view model by clicking or by dragging a window rectangle,
 * and handles the Delete, Ctrl+A and Escape keys. A left mouse down records the start in model
 * space together with the active action; a later drag selects the entities in the rectangle, and
 * the window state is then cleared, restoring that action. Dragging right to left asks for
 * entities touching the window, left to right for entities contained in it. A change of the view
 * model's selection option cancels any pending window and finishes the action. Modifier keys are
 * read through KeyboardSource.
 */
using DALSARIO.Geometry;
using static DALSARIO.Library.Mvvm.ObservableObject;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Various;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public abstract partial class SelectionInputTool<T, VM> : BaseInputTool where VM : IInputSelectionVM<T>
    {
        /// <summary>
        /// Null while no window drag is pending; _previousAction is restored when the window is
        /// cleared.
        /// </summary>
        private PointD? _windowStart = null;
        private IInputAction _previousAction;

        protected abstract double Tolerance { get; }
        protected VM ViewModel { get; }

        /// <summary>
        /// Can be replaced to supply modifier state from another source than the real keyboard.
        /// </summary>
        public IKeyboard KeyboardSource { get; set; } = new RealKeyboard();

        /// <summary>
        /// When false, clearing the window restores the previous action even without a start point.
        /// </summary>
        private bool _isNormalSelection = true;

        protected SelectionInputTool(VM vm)
        {
            this.ViewModel = vm;
            this.RaisePropertyChanged(nameof(ViewModel));
        }

        /// <summary>
        /// OnMyPropertyChanged reacts to this property's name, which the attribute ties to the view
        /// model's SelectOption.
        /// </summary>
        [Delegator(nameof(ViewModel), nameof(IInputSelectionVM<T>.SelectOption))]
        private object SelectionModeMonitor => null;

        protected override void OnMyPropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(SelectionModeMonitor))
            {
                ClearWindowsSelection();
                FinishAction();
            }
        }

        protected virtual ICommand Delete { get => null; }

        /// <summary>
        /// The base tool handles the key first. Ctrl+A needs exactly Control, so Ctrl+Shift+A is
        /// not handled, and Escape is only consumed while something is selected.
        /// </summary>
        public override bool OnKeyDown(Key e)
        {
            if (base.OnKeyDown(e)) return true;

            if (e == Key.Delete && this.Delete != null && this.Delete.CanExecute(this.ViewModel))
            {
                this.Delete.Execute(this.ViewModel);
                return true;
            }

            if (e == Key.A && this.KeyboardSource.Modifiers == ModifierKeys.Control)
            {
                this.ViewModel.Selection.SelectAll();
                return true;
            }

            if (e == Key.Escape && this.ViewModel.Selection.SelectedItems?.Any() == true)
            {
                this.ViewModel.Selection.UnselectAll();
                return true;
            }

            return false;
        }

        public override void OnMouseDown(vdMouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The start is stored in model coordinates so it can be compared with later model
                // locations.
                this._windowStart = Mouse2Model(e.Location);
                this._previousAction = this.ActiveAction;
            }
        }

        public override void OnMouseDoubleClick(DALSARIO.MiTS.Common.UI.SF.Input.vdMouseEventArgs e)
        {
            // A double click cancels any pending window instead of selecting with it.
            ClearWindowsSelection();
        }

        private void ClearWindowsSelection()
        {
            if (_windowStart != null)
            {
                this.ActiveAction = _previousAction;
                _previousAction = null;
                this._windowStart = null;
            }
            else if (!_isNormalSelection)
            {
                this.ActiveAction = _previousAction;
                _previousAction = null;
                _isNormalSelection = true;
            }
        }

        private bool WindowSelectionHandled(PointD modelLocation)
        {
            if (this._windowStart != null)
            {
                try
                {
                    // A press and release at the same spot counts as a click and returns false.
                    if (!Epsilon.IsValueZero(this._windowStart.Value.Distance(modelLocation)))
                    {
                        // if the rectangle was finished (not just a click)
                        bool containing = _windowStart.Value.X > modelLocation.X;

                        var lst = ViewModel.GetEntities(new RectangleD(_windowStart.Value, modelLocation), containing)?.ToList();
                        if (lst != null && lst.Any())
                            ViewModel.Selection.Select(lst, KeyboardSource.Modifiers == ModifierKeys.Control);
                        return true;
                    }
                }
                catch
                {
                    // Any exception while querying or selecting reports the window as unhandled;
                    // the finally block clears the window on every path, including after returning
                    // true.
                    return false;
                }
                finally
                {
                    ClearWindowsSelection();
                }
            }
            return false;
        }

        private void NormalSelection(PointD modelLocation)
        {
            // Picks the entity within Tolerance of the location.
            var entity = ViewModel.EntityAt(modelLocation, Tolerance);
            if (entity == null)
            {
                this.OnNothingClick(modelLocation);
            }
            else
            {
                if (KeyboardSource.Modifiers == ModifierKeys.Control)
                {
                    ViewModel.Selection.Select(new T[] { entity }, true);
                }
                else
                {
                    // A click on an already selected entity goes to OnSelectedEntityClick first,
                    // and only if that returns false is the entity selected with false.
                    bool handled = false;
                    if (ViewModel.Selection.IsSelected(entity))
                    {
                        handled = OnSelectedEntityClick(entity, modelLocation);
                    }

                    if (!handled)
                    {
                        ViewModel.Selection.Select(new T[] { entity }, false);
                    }
                }
            }
        }

        /// <summary>
        /// By default a click on empty space unselects everything.
        /// </summary>
        protected virtual void OnNothingClick(PointD location)
        {
            ViewModel.Selection?.UnselectAll();
        }

        /// <summary>
        /// Returns whether the click was consumed; the default lets normal selection proceed.
        /// </summary>
        protected virtual bool OnSelectedEntityClick(T entity, PointD location)
        {
            return false;
        }

        public override void OnMouseMove(vdMouseEventArgs e)
        {
            // Passes true as the second argument only while no action is active.
            OnMouseMove(e, ActiveAction == null);
        }

        public override void OnLostFocus()
        {
            // Losing focus only cancels the window while a window select action is active.
            if (ActiveAction is WindowSelectAction)
            {
                ClearWindowsSelection();
            }
        }

        protected bool IsWindowSelecting(vdMouseEventArgs e)
        {
            // True only once the mouse has moved off the start point.
            return _windowStart != null && !Epsilon.IsValueZero(_windowStart.Value.Distance(Mouse2Model(e.Location)));
        }

        public override void Dispose()
        {
            // Resets the cursor before base disposal, then unselects everything.
            this.InputProvider.SetCursor(CursorEnum.Default);
            base.Dispose();
            ViewModel.Selection?.UnselectAll();
        }
    }
}
