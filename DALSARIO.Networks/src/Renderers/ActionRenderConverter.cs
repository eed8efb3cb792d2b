/*
 * Maps each edge input action type to a factory that builds the renderer for it. The constructor
 * registers five action and renderer pairs.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputTools;

namespace DALSARIO.Networks.Renderers
{
	public class ActionRenderConverter<N, E, T, VM>:ActionRendererConverter<T,VM>
		where N : class, INode where E : class, IEdge<N>
		where T : class, IProject
		where VM : class, IProjectInstance
	{
		public ActionRenderConverter()
		{
			// Each lambda receives the action and wraps it in the renderer of the same name,
			// closed over this converter's E and N.
			Register<EdgeInputAction>(vm => new EdgeInputRenderer(vm));
			Register<OffsetEdgeAction<E, N>>(vm => new OffsetEdgeActionRenderer<E, N>(vm));
			Register<ExtendEdgeAction<E, N>>(vm => new ExtendEdgeActionRenderer<E, N>(vm));
			Register<BreakEdgeAction<E, N>>(vm => new BreakEdgeActionRenderer<E, N>(vm));
			Register<MapNodeAction<E, N>>(vm => new MapNodeActionRenderer<E, N>(vm));
		}
	}
}
