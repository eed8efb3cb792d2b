/*
 * Wraps multi-color layer settings in editable view models. Load clones each incoming layer before
 * wrapping it, so edits touch only the clones until Save copies each edited layer back onto the
 * target list, matched by position. SetToDefaults reloads from the defaults given at construction
 * and leaves them unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Parameters;
using DALSARIO.MiTS.Common.VM.ThreeDView;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class MultiColorLayerVM
    {
        private readonly object _color;

        public MultiColorLayer Data { get; }

        public MultiColorLayerVM(MultiColorLayer data)
        {
            Data = data;
            // The color view model is built once here. A color that is not a SingleColor must be a
            // ColorGradient, or the cast throws.
            if (data.Color is SingleColor s) _color = new SingleColorVM(s);
            else _color = new ColorGradientVM((ColorGradient)data.Color);
        }

        public string Name => Data.Name;

        public bool IsVisible
        {
            get => Data.IsVisible;
            set => Data.IsVisible = value;
        }

        public object Color
        {
            get => _color;
            // Assignments are ignored; bindings work on the object the getter returns.
            set { }
        }

        public EdgeStyleType EdgeStyle
        {
            get => Data.EdgeStyle;
            set => Data.EdgeStyle = value;
        }
    }

    public class MultiColorLayersVM : ObservableObject, IParameterContent
    {
        private readonly IEnumerable<MultiColorLayer> _defaults;

        public MultiColorLayersVM(IEnumerable<MultiColorLayer> defaults)
        {
            _defaults = defaults;
        }

        /// <summary>
        /// Lists every value of the enum for a selector and is recomputed on each read.
        /// </summary>
        public IEnumerable<EdgeStyleType> EdgeStyles => EdgeStyleType.GetValues(typeof(EdgeStyleType)).Cast<EdgeStyleType>();

        public IEnumerable<MultiColorLayerVM> Layers { get; private set; }

        public void Load(IEnumerable<MultiColorLayer> data)
        {
            Layers = data.Select(d => new MultiColorLayerVM(d.CreateClone()))
                .ToList();
            RaisePropertyChanged(nameof(Layers));
        }

        public void SetToDefaults()
        {
            Load(_defaults);
        }

        public bool PrepareCommit()
        {
            return true;
        }

        public void Save(IEnumerable<MultiColorLayer> data)
        {
            foreach (var (item, value) in data.Zip(Layers))
            {
                item.CopyFrom(value.Data);
            }
        }
    }
}
