/*
 * Wraps another layer and forwards colour, visibility, hatch, line and text properties to it in
 * both directions. Name is the only property that differs. It reads as prefix + " - " + the source
 * name, so prefix S and source Node give "S - Node". Its setter discards the value.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Data.Layers
{
    public partial class ModuleLayer : ObservableObject, ILayer, ILayerXProp
    {
        private readonly string _prefix;

        /// <summary>
        /// Each Delegator attribute pairs a property with the Source member it reads and writes.
        /// </summary>
        [Delegator(nameof(Source), nameof(Source.Color))]
        public System.Windows.Media.Color Color { get { return Source.Color; } set { Source.Color = value; } }
        [Delegator(nameof(Source), "HatchProperties")]
        public HatchProperties HatchProperties { get { return Source.HatchProperties; } set { Source.HatchProperties = value; } }
        [Delegator(nameof(Source), nameof(Source.IsVisible))]
        public bool IsVisible { get { return Source.IsVisible; } set { Source.IsVisible = value; } }
        [Delegator(nameof(Source), "LineProperties")]
        public LineProperties LineProperties { get { return Source.LineProperties; } set { Source.LineProperties = value; } }
        [Delegator(nameof(Source), "Name")]
        public string Name { get { return _prefix + " - " + Source.Name; } set { } }
        public ILayer Source { get; }
        [Delegator(nameof(Source), "TextProperties")]
        public TextProperties TextProperties { get { return Source.TextProperties; } set { Source.TextProperties = value; } }

        public ModuleLayer(ILayer source, string prefix)
        {
            _prefix = prefix;
            Source = source;
            // The notification is raised after Source is set, so any listener already sees the
            // wrapped layer.
            RaisePropertyChanged(nameof(Source));
        }
    }
}
