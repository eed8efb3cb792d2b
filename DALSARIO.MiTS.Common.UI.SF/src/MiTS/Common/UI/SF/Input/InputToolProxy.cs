/*
 * Forwards every input event to a child tool, which it rebuilds through the supplied converter
 * whenever the parent's CurrentMode changes. The child's freeze and unfreeze events are raised
 * again as the proxy's own, and the provider set on the proxy is handed to each new child. When
 * the converter returns no IInputTool, every handler does nothing and returns false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Various;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    /// <summary>
    /// Mediator between the input tools and a View. It maps the commands between View and <see cref="IInputTool"/>
    /// </summary>
    public class InputToolProxy : BaseInputTool, IWeakEventListener, IInputTool, IDisposable
    {
        private readonly IParentInputMode _parentVM;
        private readonly IValueConverter _converter;
        private IInputTool Child
        {
            get => Get<IInputTool>();
            set
            {
                // The old child is unsubscribed before it is disposed, so its events no longer
                // reach the proxy.
                if (Child != null)
                {
                    Child.FreezeMouseUpEvents -= OnFreezeMouseUp;
                    Child.UnfreezeMouseUpEvents -= OnUnfreezeMouseUp;
                    Child.Dispose();
                }

                Set(value);
                // Clears any freeze left by the replaced child; it raises an event only if the
                // proxy was frozen.
                UnfreezeMouseUp(false);                
                if (Child != null)
                {
                    Child.InputProvider = InputProvider;
                    Child.FreezeMouseUpEvents += OnFreezeMouseUp;
                    Child.UnfreezeMouseUpEvents += OnUnfreezeMouseUp;
                }
                    
            }
        }

        public InputToolProxy(IParentInputMode parent, IValueConverter converter)
        {
            _parentVM = parent;
            _converter = converter;
            // The weak event manager calls ReceiveWeakEvent only for CurrentMode changes, without
            // the parent holding a strong reference to the proxy.
            PropertyChangedEventManager.AddListener(parent, this,nameof(IParentInputMode.CurrentMode));
            
            UpdateChild();
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            UpdateChild();
            return true;
        }

        private void UpdateChild()
        {
            Child = _converter.Convert(_parentVM.CurrentMode,typeof(IInputTool),null,null) as IInputTool;
        }

        private void OnFreezeMouseUp(object sender, EventArgs e)
        {
            FreezeMouseUp();
        }

        private void OnUnfreezeMouseUp(object sender, UnfreezeMouseUpEventArgs e)
        {
            UnfreezeMouseUp(e.SkipOneMouseUp);
        }

        [Delegator(nameof(Child), nameof(ActiveAction))]
        public new IInputAction ActiveAction => Child?.ActiveAction;

        /// <summary>
        /// Hides the base property. Because the class lists IInputTool again, calls through that
        /// interface reach this version, which keeps the value in _provider and copies it to the
        /// current child.
        /// </summary>
        public new IUserInputProvider InputProvider
        {
            get => _provider;
            set
            {
                _provider = value;
                if (Child != null)
                    Child.InputProvider = value;
            }
        }

        private IUserInputProvider _provider;

        public override void OnMouseDown(vdMouseEventArgs e)
        {
            Child?.OnMouseDown(e);
        }

        public override bool OnMouseUp(vdMouseEventArgs e)
        {
            return Child?.OnMouseUp(e)??false;
        }

        public override void OnMouseMove(vdMouseEventArgs e)
        {
            Child?.OnMouseMove(e);
        }

        public override void OnMouseDoubleClick(vdMouseEventArgs e)
        {
            Child?.OnMouseDoubleClick(e);
        }

        public override bool OnKeyDown(System.Windows.Input.Key e)
        {
            return Child?.OnKeyDown(e)??false;
        }

        public override void OnLostFocus()
        {
            Child?.OnLostFocus();
        }

        /// <summary>
        /// Also reached through IDisposable, since the class lists it again; the child is disposed
        /// first, then the base marks the proxy as disposed.
        /// </summary>
        public new void Dispose()
        {
            Child?.Dispose();
            base.Dispose();
        }
    }
}
