/*
 * Runs a repeated two-point measurement on a VectorDraw document for as long as the view model's
 * IsActive flag is true. Assigning Document hooks up three things: the view model's property
 * change notice, the control's key and focus events, and a fresh input provider. Assigning null,
 * as Detach does, unhooks them in the same order. Turning IsActive on starts a loop that asks for
 * a start point, then a second point relative to it, and passes each pair to DoMeasure. Escape, a
 * cancelled start pick or a second focus loss turns IsActive off.
 */
using DALSARIO.MiTS.Common.UI.SF.Tabs;
using DALSARIO.MiTS.Common.VM.InputModes;
using System;
using System.Windows.Forms;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class MeasureAction : IDocumentExtension
    {
        private readonly MeasureVM _viewModel;
        private vdDocument _document;
        private bool _skipped;

        public vdDocument Document
        {
            get => _document;
            set
            {
                // The old document's handlers are removed before the field changes, so reassigning
                // never leaves events bound to two documents at once.
                if (_document != null)
                {
                    System.ComponentModel.PropertyChangedEventManager.RemoveHandler(_viewModel, OnVMChanged, string.Empty);
                    if (_document.ActionControl is VectorDrawBaseControl c)
                    {
                        c.vdKeyDown -= OnKeyDown;
                        c.LostFocus -= OnLostFocus;
                    }
                    InputProvider = null;
                }
                _document = value;
                if (_document != null)
                {
                    System.ComponentModel.PropertyChangedEventManager.AddHandler(_viewModel, OnVMChanged, string.Empty);
                    if (_document.ActionControl is VectorDrawBaseControl d)
                    {
                        d.vdKeyDown += OnKeyDown;
                        d.LostFocus += OnLostFocus;
                    }
                    InputProvider = new vdInputProvider(_document);
                }
            }
        }

        private vdInputProvider InputProvider { get; set; }

        public MeasureAction(MeasureVM viewModel)
        {
            _viewModel = viewModel;
        }
        private void OnVMChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MeasureVM.IsActive))
            {
                if (_viewModel.IsActive)
                {
                    _skipped = false;
                    // A cancelled second pick only goes back to the loop condition and, if still
                    // active, asks for a new start point; a cancelled start pick ends measuring
                    // altogether.
                    do
                    {
                        DALSARIO.Geometry.PointD? startP = InputProvider?.GetPoint();
                        if (startP == null)
                        {
                            _viewModel.IsActive = false;
                            break;
                        }
                        DALSARIO.Geometry.PointD? end_P = InputProvider?.GetRefPoint(startP.Value, true);
                        if (end_P == null)
                        {
                            continue;
                        }
                        _viewModel.DoMeasure(startP.Value, end_P.Value);
                    }
                    while (_viewModel.IsActive);
                }
                else
                {
                    InputProvider?.CancelCurrentAction();
                }
            }
        }

        public void OnKeyDown(KeyEventArgs args, ref bool cancel)
        {
            if (args.KeyCode == Keys.Escape)
            {
                _viewModel.IsActive = false;
                cancel = true;
            }
        }

        public void OnLostFocus(object sender, EventArgs e)
        {
            // The first focus loss after activation only sets the flag and is otherwise ignored;
            // the second one deactivates. Example: activate, lose focus once, and measuring goes
            // on; lose it again, and IsActive becomes false.
            if (_skipped)
                _viewModel.IsActive = false;
            _skipped = true;
        }

        public void Detach()
        {
            Document = null;
        }
    }
}
