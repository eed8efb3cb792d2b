using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;
using System;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    /// <summary>
    /// Collects a point either from mouse input or from a typed X,Y offset in the text box beside
    /// the cursor.
    /// </summary>
    public class XYOffsetInputHelper : ObservableObject
    {
        public PointD? Value
        {
            get => Get<PointD?>();
            set => Set(value);
        }

        /// <summary>
        /// The value that has not been yet snapped.
        /// </summary>
        public PointD? Point
        {
            get => Get<PointD?>();
            private set => Set(value);
        }

        private readonly IUserInputProvider _inputProvider;
        private readonly XYOffsetTextBoxVM _textBox;

        public XYOffsetInputHelper(XYOffsetTextBoxVM vm, IUserInputProvider inputProvider, INotifyPropertyChanged action)
        {
            _textBox = vm;
            _inputProvider = inputProvider;
            // Weak event subscription keyed to MousePosition only, so this helper does not keep
            // the action alive.
            PropertyChangedEventManager.AddHandler(action, OnMousePositionChanged, nameof(IInputAction.MousePosition));
        }

        private void OnMousePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            var pos = ((IInputAction) sender).MousePosition;
            _textBox.Position = pos;
            Point = pos;
        }

        private bool _isCommitted = false;

        /// <summary>
        /// method return value for PointD? is only valid when finishing method call, not while waiting for input
        /// </summary>
        /// <param name="label"></param>
        /// <param name="getter"></param>
        /// <returns>value was set (false If textbox is empty or we have not enough mouse points)</returns>
        public bool GetValue(string label, Func<IUserInputProvider, PointD?> getter)
        {
            // Reset before each request; the text box sets it when it is deactivated during the
            // getter.
            _isCommitted = false; 
            using (_textBox.CreateSession(label, OnOffsetChanged))
            {
                // Blocks until input arrives; committing in the text box cancels the current
                // action so that this call returns.
                var v = getter(_inputProvider);
                
                // determine the given input
                if (!_isCommitted) // mouse input
                {
                    if (v.HasValue)
                        Point = v;
                    else // esc
                        return false;
                }
                else // textbox input
                {
                    // A committed text box with no value counts as no input.
                    if (!_textBox.Value.HasValue || _textBox.Value.ToString() == string.Empty)
                        return false;
                }
            }
            return true;
        }

        private void OnOffsetChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(XYOffsetTextBoxVM.Value)) // input in text
            {
                Value = _textBox.Value;
            }
            else if (args.PropertyName == nameof(XYOffsetTextBoxVM.IsActive)) // textbox deactivated
            {
                // Deactivation means the typed value was committed; cancelling the running action
                // ends the pending mouse wait.
                _isCommitted = true;
                _inputProvider.CancelCurrentAction();
            }
        }
    }
}
