/*
 * Lets a point-picking step be answered either by clicking or by typing an offset into a text box.
 * The mouse position of an input action is copied into the text box and into Point. GetValue runs
 * the picker while a text box session is open and reports whether the user gave a point or a typed
 * value.
 */
using System;
using System.ComponentModel;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class OffsetInputHelper : ObservableObject
    {

        private readonly IUserInputProvider _inputProvider;
        private readonly OffsetTextBoxVM _textBox;

        public OffsetInputHelper(OffsetTextBoxVM vm, IUserInputProvider inputProvider, INotifyPropertyChanged action)
        {
            _textBox = vm;
            _inputProvider = inputProvider;
            // Weak subscription filtered to MousePosition changes only.
            PropertyChangedEventManager.AddHandler(action, OnMousePositionChanged, nameof(IInputAction.MousePosition));
        }

        private bool _isCommitted = false;

        private void OnMousePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            var action = (IInputAction)sender;
            var pos = action.MousePosition;
            _textBox.Position = pos;
            Point = pos;
        }

        public double? Value
        {
            get => Get<double?>();
            set => Set(value);
        }

        public PointD? Point
        {
            get => Get<PointD?>();
            private set => Set(value);
        }

        public bool GetValue(string label, Func<IUserInputProvider, PointD?> getter)
        {
            _isCommitted = false;
            using (_textBox.CreateSession(label, OnOffsetChanged))
            {
                PointD? selection = getter(_inputProvider);
                // A commit in the text box cancels the current action, so the getter returns
                // without a point. Value then holds the typed offset, and this still counts as
                // success.
                if (!_isCommitted)
                {
                    if (selection != null)
                    {
                        Point = selection;
                    }
                    else
                    {
                        // With neither a commit nor a picked point, the user cancelled.
                        return false;
                    }
                }
            }

            return true;
        }



        private void OnOffsetChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(_textBox.Value))
            {
                Value = _textBox.Value;
            }
            else if (args.PropertyName == nameof(_textBox.IsActive))
            {
                // Any change to IsActive is treated as a commit.
                _isCommitted = true;
                _inputProvider.CancelCurrentAction();
            }
        }
    }
}
