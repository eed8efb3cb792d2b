/*
 * Holds the document's view-model extensions, its layer data and a layout settings object, and
 * exposes the layer data as a collection of layer view models. The constructor taking plain
 * sequences copies them into observable collections and hands over to the second constructor. That
 * constructor builds a mapping that wraps each ILayer in a LayerVM, and Layers returns the
 * mapping's collection.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm.Delegating;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
    public class DocumentExtensionsContainer
    {
        public IObservableList<IDocumentVMExtension> Extensions { get; }

        public IObservableList<ILayer> LayersData { get; }

        public LayoutSettings BackgroundColor { get; }

        /// <summary>
        /// Reads the mapping built in the constructor; the items are LayerVM instances created by
        /// the mapping's factory.
        /// </summary>
        public ReadOnlyObservableCollection<Various.LayerBaseVM> Layers => _mapping.Collection;

        public DocumentExtensionsContainer(IEnumerable<IDocumentVMExtension> extensions, IEnumerable<ILayer> layers,LayoutSettings backgroundColor)
            :this(new ObservableCollectionEx<IDocumentVMExtension>(extensions), new ObservableCollectionEx<ILayer>(layers), backgroundColor)
        {}

        public DocumentExtensionsContainer(IObservableList<IDocumentVMExtension> extensions,
            IObservableList<ILayer> layers,LayoutSettings backgroundColor)
        {
            BackgroundColor = backgroundColor;
            Extensions = extensions;
            LayersData = layers;
            // The mapping is made from the same list stored in LayersData, so Layers and
            // LayersData describe one set of layers.
            _mapping = ObservableCollectionMapping.Create<ILayer, LayerBaseVM>(layers, l => new LayerVM(l));
        }

        private readonly IReadOnlyObservableCollectionMapping<LayerBaseVM> _mapping;
    }
}
