/*
 * Wraps a Layer for editing in a grid and a property panel. Name and Visible read and write the
 * layer directly. The colour is edited on a separate ColorVM and is copied into the layer each
 * time Data is read. TextHeight scales the stored text height by 1000 in each direction.
 * PropertiesContainer yields only those of the line, text and hatch property objects that the
 * layer has.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.PropertyGrid;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class LayerVM
    {
        private readonly Layer _data;
        private readonly ColorVM _colorVM;

        public Layer Data
        {
            get
            {
                // Reading Data is the only point where colour edits reach the layer, so callers
                // see them only through this getter.
                _data.Color = _colorVM.Color;
                return _data;
            }
        }

        public LayerVM(Layer data)
        {
            _data = data;
            _colorVM = new ColorVM
            {
                Color = _data.Color
            };
            // Reading Data here also copies the just-created colour back, which leaves the layer
            // unchanged.
            this.Properties = new PropertiesContainer(this.Data);
        }

        public string Name => _data.Name;

        public bool Visible
        {
            get => _data.IsVisible;
            set => this._data.IsVisible = value;
        }

        public ColorVM Color
        {
            get => _colorVM;
            // The setter discards its value; edits happen on the returned ColorVM instance.
            set
            {
            }
        }

        public double? TextHeight
        {
            get
            {
                TextProperties textProperties = this._data.TextProperties;
                // Example: a stored height of 2500 reads as 2.5. A layer without text properties
                // reads as null.
                return textProperties == null ? new double?() : new double?(textProperties.Height / 1000.0);
            }
            set
            {
                // Null is ignored, so clearing the field keeps the stored height.
                if (!value.HasValue)
                    return;
                this._data.TextProperties.Height = value.Value * 1000.0;
            }
        }

        public PropertiesContainer Properties { get; }
    }

    public class PropertiesContainer
    {
        private readonly Layer _data;
        private readonly TextLayerVM _txtLayerVM;

        public PropertiesContainer(Layer data)
        {
            this._data = data;
            // The text wrapper is created once, whether or not TextProperties exists, and is
            // yielded only when it does.
            this._txtLayerVM = new TextLayerVM(this._data.TextProperties);
        }

        public IEnumerable<object> Properties
        {
            get
            {
                if (this._data.LineProperties != null)
                    yield return this._data.LineProperties;
                if (this._data.TextProperties != null)
                    yield return this._txtLayerVM;
                if (this._data.HatchProperties != null)
                    yield return this._data.HatchProperties;
            }
        }
    }
}
