/*
 * Builds per-layer view models for layer settings and keeps them in a name-keyed cache that
 * several LayersVM instances may share. Each LayersVM registers with the cache when it is built.
 * Load maps incoming layers through the cache, and Save copies the edited layer data back onto the
 * target list, matched by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class LayersVMCache
    {
        private readonly IDictionary<string, LayerVM> _cache = new Dictionary<string, LayerVM>();
        private int _referenceCount;
        private int _resetCount;

        public void Register()
        {
            _referenceCount++;
        }

        public void HardReset()
        {
            _cache.Clear();
            _resetCount = 0;
        }

        /// <summary>
        /// Clears only on the first call of each round, where a round has one call per registered
        /// LayersVM. With three registered, the counter goes 0 (clear) to 1, then 2, then back to
        /// 0. All three SetToDefaults calls in a round therefore share freshly cloned entries.
        /// </summary>
        public void Reset()
        {
            if (_resetCount == 0) _cache.Clear();
            _resetCount = (_resetCount + 1) % _referenceCount;
        }

        /// <summary>
        /// The first request for a name stores a view model over a clone. Later requests with that
        /// name return it without re-reading the passed layer.
        /// </summary>
        public LayerVM Get(Layer layer)
        {
            if (!_cache.TryGetValue(layer.Name, out var model))
            {
                model = new LayerVM(layer.CreateClone());
                _cache.Add(layer.Name, model);
            }
            return model;
        }
    }

    public class LayersVM : ObservableObject, IParameterContent
    {
        public LayersVM(IEnumerable<Layer> defaults) : this(defaults, new LayersVMCache())
        {}

        public LayersVM(IEnumerable<Layer> defaults, LayersVMCache cache)
        {
            _defaults = defaults;
            _cache = cache;
            cache.Register();
        }

        public IEnumerable<LayerVM> Layers { get; private set; }

        public void Load(IEnumerable<Layer> data)
        {
            Layers = data.Select(_cache.Get).ToList();
            RaisePropertyChanged(nameof(Layers));
        }

        public void ResetCache()
        {
            _cache.HardReset();
        }

        public void SetToDefaults()
        {
            _cache.Reset();
            Load(_defaults);
        }

        public bool PrepareCommit()
        {
            return true;
        }

        /// <summary>
        /// Needs Load or SetToDefaults to have set Layers first.
        /// </summary>
        public void Save(IEnumerable<Layer> data)
        {
            foreach (var (item, value) in data.Zip(Layers))
            {
                item.CopyFrom(value.Data);
            }
        }

        private readonly IEnumerable<Layer> _defaults;
        private readonly LayersVMCache _cache;
    }
}
