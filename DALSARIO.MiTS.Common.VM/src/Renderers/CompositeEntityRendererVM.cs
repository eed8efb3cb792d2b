/*
 * Base for renderers that build a child renderer for each TP entity they are given: the public
 * CreateChild calls the subclass factory with the parent's shared render collection and records
 * the child in a private list.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public abstract class CompositeEntityRendererVM<TP, TC> : EntityRendererVM<TP>
  {
    private List<EntityRendererVM<TC>> _children = [];

    protected EntityRendererVMParams Params { get; }

    protected CompositeEntityRendererVM(IObservableList<TP> source, EntityRendererVMParams param) : base(source, param)
    {
      Params = param;
    }
    protected abstract EntityRendererVM<TC> CreateChild(TP entity, RenderCollection renderers);
    public EntityRendererVM<TC> CreateChild(TP entity)
    {
      // Each child registers into Params.Renderers, so child
      // renderers share the parent's collection.
      var child = CreateChild(entity, Params.Renderers);
      _children.Add(child);
      return child;
    }
  }
}
