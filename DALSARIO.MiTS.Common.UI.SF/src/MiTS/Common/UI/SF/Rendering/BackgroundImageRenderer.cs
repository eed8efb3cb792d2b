/*
 * Shows an image file as a background in a VectorDraw document. Regen wraps a vdImage in a block
 * named after the file, inserts it at the view model's origin with unit scale and no rotation, and
 * registers the file as an embedded image definition. The Document setter listens to view model
 * changes only while a document is attached, and it removes the insert and image definition before
 * the document is swapped or cleared. File or origin changes rebuild everything, while ShowTracing
 * only toggles the insert's visibility.
 */
using DALSARIO.MiTS.Common.VM.Renderers;
using System.ComponentModel;
using System.IO;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using IOPath = System.IO.Path;

using V = DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class BackgroundImageRenderer<T> : RendererBase<BackgroundImageRendererVM<T>> where T : ImageData
    {
        private vdImageDef? _imageDef;

        protected VectorDraw.Professional.vdFigures.vdInsert? _vdInsert;
        protected BackgroundImageRendererVM<T> VM { get; }
        public BackgroundImageRenderer(BackgroundImageRendererVM<T> vm) : base(vm)
        {
            VM = vm;
        }

        public override vdDocument? Document
        {
            get => base.Document;
            set
            {
                if (base.Document != null)
                {
                    VM.PropertyChanged -= OnPropertyChanged;

                    ClearTracingData();
                }

                base.Document = value;

                if (base.Document != null)
                {
                    VM.PropertyChanged += OnPropertyChanged;
                }
            }
        }

        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VM.File) || e.PropertyName == nameof(VM.Origin))
            {
                Regen();
            }

            // ShowTracing toggles visibility in place without a rebuild. Before the first Regen
            // there is no insert, so only a redraw is requested.
            if (e.PropertyName == nameof(VM.ShowTracing))
            {
                if (_vdInsert != null)
                    _vdInsert.visibility = VM.ShowTracing ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;

                Document?.RequestRedraw();
            }
            if (e.PropertyName == nameof(VM.ShowOnTop))
            {
                // ShowOnTop changes nothing on the entities here; only a redraw is requested.
                Document?.RequestRedraw();
            }
        }

        private void ClearTracingData()
        {
            if (_vdInsert != null)
            {
                RemoveEntity(_vdInsert);
            }

            if (_imageDef != null)
            {
                // Assumes a document is attached; the setter calls this before replacing the
                // document.
                Document!.Images.RemoveItem(_imageDef);
            }
        }

        protected override void Regen()
        {
            ClearTracingData();

            // File.Exists is false for a missing file and for a null or empty path, so the old
            // image stays cleared and nothing is drawn.
            if (!File.Exists(VM.File))
                return;


            var inBlock = new vdBlock(Document, IOPath.GetFileNameWithoutExtension(VM.File));
            var image = new vdImage(Document);
            inBlock.Entities.AddItem(image);

            _vdInsert = this.Create<vdInsert>(VM.ImageLayer);
            _vdInsert.Block = inBlock;
            _vdInsert.InsertionPoint = V.GeometryConvert.ToGPoint(VM.Data.Origin);
            _vdInsert.Rotation = 0;
            _vdInsert.Xscale = 1;
            _vdInsert.Yscale = 1;
            _vdInsert.Zscale = 1;
            _vdInsert.visibility = VM.ShowTracing ? vdFigure.VisibilityEnum.Visible : vdFigure.VisibilityEnum.Invisible;
            AddEntity(_vdInsert);

            _imageDef = Document!.Images.Add(VM.File);

            image.ImageDefinition = _imageDef;
            image.Invalidate();

            _imageDef.EmbedImage();
            _imageDef.Update();

            image.Width = VM.Data.Width;
            image.Rotation = 0;
        }

    }
}
