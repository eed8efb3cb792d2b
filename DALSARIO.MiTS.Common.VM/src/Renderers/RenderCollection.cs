/*
 * Renderers in creation order; the RendererVMBase constructor adds each one.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class RenderCollection
  {
    public List<RendererVMBase> Renderers { get; } = [];

    public void Add(RendererVMBase renderer) => Renderers.Add(renderer);
  }
}
