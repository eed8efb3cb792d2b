/*
 * Base for renderers that joins the shared render collection on construction and compares equal to
 * any instance of the same type.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public abstract class RendererVMBase : ObservableObject, IDocumentVMExtension
  {
    private readonly RenderCollection _collection;

    protected RendererVMBase(RenderCollection collection)
    {
      _collection = collection;
      _collection.Add(this);
    }

    public abstract IEnumerable<ILayer> Layers { get; }

    /// <summary>
    /// Returns the opposite of the first background renderer's answer in the collection, or false
    /// when there is none.
    /// </summary>
    public virtual bool ShouldInsertAtFront()
    {
      foreach (var r in _collection.Renderers)
      {
        if (r is IBackgroundRenderVM)
        {
          return !r.ShouldInsertAtFront();
        }
      }
      return false;
    }

    public int OrderIndex { get => Get<int>(); set => Set(value); }

    public override bool Equals(object? obj) => obj != null && obj.GetType() == GetType();
    public override int GetHashCode() => GetType().GetHashCode();
  }
}
