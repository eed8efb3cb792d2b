/*
 * Pushes the view model's background colour and object-snap mode into the attached document. The
 * constructor listens through the weak event manager to these two properties only, so the
 * subscription does not keep this renderer alive. Each change is applied inside FuncThreadSafe and
 * followed by a redraw. Regen applies both values at once without requesting a redraw.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Renderers;
using System;
using System.ComponentModel;
using System.Windows;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class BackgroundSettingsRenderer : RendererBase<BackgroundSettingsRendererVM>
    {
        public BackgroundSettingsRenderer(BackgroundSettingsRendererVM vm) : base(vm)
        {
            PropertyChangedEventManager.AddListener(ViewModel, this, nameof(ViewModel.BackgroundColor));
            PropertyChangedEventManager.AddListener(ViewModel, this, nameof(ViewModel.SnapMode));
        }

        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only events from this renderer's own view model are handled; the base still receives
            // every event.
            if (sender == ViewModel)
                OnDataChanged((PropertyChangedEventArgs)e);

            return base.ReceiveWeakEvent(managerType, sender, e);
        }

        private void OnDataChanged(PropertyChangedEventArgs e)
        {
            FuncThreadSafe(() =>
            {
                if (e.PropertyName == nameof(ViewModel.BackgroundColor))
                {
                    if (Document != null)
                    {
                        // FromArgb with three components makes the colour fully opaque, so any
                        // alpha in BackgroundColor is dropped. For example, R=30, G=30, B=30 with
                        // A=0 still gives an opaque dark grey.
                        var label = System.Drawing.Color.FromArgb(ViewModel.BackgroundColor.R, ViewModel.BackgroundColor.G, ViewModel.BackgroundColor.B);
                        Document.ActionLayout.BkColorEx = label;
                        Document.RequestRedraw();
                    }
                }

                if (e.PropertyName == nameof(ViewModel.SnapMode))
                {
                    if (Document != null)
                    {
                        Document.osnapMode = ViewModel.SnapMode;
                        Document.RequestRedraw();
                    }
                }
            });
        }

        protected override void Regen()
        {
            if (Document != null)
            {
                var label = System.Drawing.Color.FromArgb(ViewModel.BackgroundColor.R, ViewModel.BackgroundColor.G, ViewModel.BackgroundColor.B);
                Document.ActionLayout.BkColorEx = label;
                Document.osnapMode = ViewModel.SnapMode;
            }
        }
    }
}
