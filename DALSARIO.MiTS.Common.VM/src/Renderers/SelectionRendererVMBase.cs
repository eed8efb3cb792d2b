/*
 * Base for selection overlays: holds the layer and scale to draw with and exposes the selection's
 * items, with equality by runtime type alone.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class SelectionRendererVMBase<T> : ObservableObject, IDocumentVMExtension
  {
    private ISelectionView<T> Selection { get; set; }

    [Delegator("Selection", "Items")]
    public IEnumerable<T> Items => Selection.Items ?? Enumerable.Empty<T>();
    public ILayer Layer { get; }
    public DrawingScale Scale { get; }

    public SelectionRendererVMBase(ILayer layer, ISelectionView<T> selection, DrawingScale scale)
    {
      Selection = selection;
      RaisePropertyChanged(nameof(Selection));
      Layer = layer;
      Scale = scale;
    }

    public override bool Equals(object? obj) => obj != null && obj.GetType() == GetType();
    public override int GetHashCode() => GetType().GetHashCode();
  }
}
