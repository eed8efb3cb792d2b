using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;

namespace DALSARIO.Networks.Renderers
{
    /// <summary>
    /// Defines the <see cref="NodeSelectionRendererVM{T}" />
    /// </summary>
    public class NodeSelectionRendererVM<T> : SelectionRendererVMBase<T> where T : INode
    {
        /// <summary>
        /// Defines the _helper
        /// </summary>
        private readonly INodeSizeHelper _helper;

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeSelectionRendererVM{T}"/> class.
        /// </summary>
        /// <param name="selectionLayer">The selectionLayer<see cref="ILayer"/></param>
        /// <param name="helper">The helper<see cref="INodeSizeHelper"/></param>
        /// <param name="selection">The selection<see cref="ISelection{T}"/></param>
        /// <param name="scale">The scale<see cref="DrawingScale"/></param>
        public NodeSelectionRendererVM(ILayer selectionLayer, INodeSizeHelper helper,
            ISelection<T> selection, DrawingScale scale) : base(selectionLayer, selection, scale)
        {
            _helper = helper;
        }

        /// <summary>
        /// The GetSize
        /// </summary>
        /// <param name="n">The n<see cref="INode"/></param>
        /// <returns>The <see cref="double"/></returns>
        public double GetSize(INode n)
        {
            // Selection uses the outer size only; the inner outline plays no part in the
            // highlight.
            return _helper.GetOuterSize(n);
        }
    }
}
