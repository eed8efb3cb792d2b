/*
 * Preview of a drawing file loaded with VectorDraw. PreviewVM owns a vdDocument, and Preview opens
 * the file into it. On success it replaces LayerNames with one PreviewLayerVm per layer; a failed
 * open leaves the previous list in place. Each PreviewLayerVm starts from its layer's On state and
 * writes Visible straight back to that layer, which shows or hides the layer in the previewed
 * document.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    public class PreviewLayerVm:ObservableObject
    {
        private readonly vdLayer layer;

        public PreviewLayerVm(vdLayer layer)
        {
            this.layer = layer;
            Visible = layer.On;
        }

        public string Name => layer.Name;

        public bool Visible
        {
            get => Get<bool>();

            set
            {
                Set(value);
                // The layer is written after the observable value, so bindings and the document
                // stay in step.
                layer.On = value;
            }
        }
    }

    public class PreviewVM : ObservableObject
    {
        public PreviewVM()
        {
            Drawing = new vdDocumentComponent().detach();
            LayerNames = new List<PreviewLayerVm>();
        }

        public void Preview(string filePath)
        {
            if (!Drawing.Open(filePath))
                return;

            // Select is deferred, so each enumeration of LayerNames builds new PreviewLayerVm
            // objects. A toggle survives only through layer.On, which the new objects read back.
            LayerNames = Drawing.Layers.Cast<vdLayer>().Select(p => new PreviewLayerVm(p));
        }

        public IPreviewInputTool InputTool
        {
            get { return Get<IPreviewInputTool>(); }
            set { Set(value); }
        }

        public string FilePath
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public IEnumerable<PreviewLayerVm> LayerNames
        {
            get { return Get<IEnumerable<PreviewLayerVm>>(); }
            set { Set(value); }
        }

        public vdDocument Drawing
        {
            get { return Get<vdDocument>(); }
            set { Set(value); }
        }
    }
}
