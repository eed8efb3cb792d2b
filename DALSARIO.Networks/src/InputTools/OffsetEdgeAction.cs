/*
 * Offsets a set of edges by a distance set with the mouse or typed in. Mouse moves pass the
 * position to the offset view model, whose OffsetDistance fixes the side, and a typed value
 * becomes CustomDistance with that side's sign. Execute waits for one click or accepted value,
 * then calls DoOffset.
 */
using System;
using System.ComponentModel;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputModes;

namespace DALSARIO.Networks.InputTools
{
    public class OffsetEdgeAction<E, N> : BaseInputAction
        where E : class, IEdge<N>
        where N : class, INode
    {
        private readonly double _tolerance;

        public EdgeOffsetVM<E, N> ViewModel { get; }

        public OffsetEdgeAction(EdgeOffsetVM<E, N> vm, IUserInputProvider inputProvider, double tolerance)
            : base(inputProvider)
        {
            _tolerance = tolerance;
            ViewModel = vm;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(MousePosition))
            {
                ViewModel.Position = MousePosition;

                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            // Cleared first, so removing the typed value hands control back to the mouse; a typed
            // 5 with OffsetDistance at -2.3 gives -5, and an OffsetDistance of 0 gives 0.
            ViewModel.CustomDistance = null;
            if (ViewModel.TextBox.Value != null)
            {
                var sign = Math.Sign(ViewModel.OffsetDistance);
                ViewModel.CustomDistance = ViewModel.TextBox.Value * sign;
            }
        }

        public override void Execute()
        {
            var helper = new OffsetInputHelper(ViewModel.TextBox, InputProvider, this);
            helper.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(helper.Value))
                {
                    UpdatePosition();
                }
            };

            helper.GetValue("Offset (m): ", i => i.GetPoint());
            var pt = helper.Point;

            // Nothing is offset when neither a point nor a typed distance was given, or when
            // CanOffset is false.
            if ( pt == null && ViewModel.CustomDistance == null || ViewModel.CanOffset == false)
            {
                return;
            }

            if (ViewModel.CustomDistance == null)
            {
                // With no typed distance, the clicked point sets the offset, and UpdatePosition
                // leaves CustomDistance null.
                ViewModel.Position = pt.Value;
                UpdatePosition();
            }

            ViewModel.DoOffset(_tolerance);
        }
    }
}
