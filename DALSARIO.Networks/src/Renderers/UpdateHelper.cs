using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using System;
using System.Collections.Generic;

namespace DALSARIO.Networks.Renderers
{
    /// <summary>
    /// Defines the <see cref="UpdateHelper{N}" />
    /// </summary>
    public class UpdateHelper<N> : UpdateHelper<N, N>
        where N : INode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateHelper{N}"/> class.
        /// </summary>
        /// <param name="monitor">The monitor<see cref="NodeMonitor{N}"/></param>
        /// <param name="updateUpdateAction">The updateUpdateAction<see cref="Action{IEnumerable{N}}"/></param>
        public UpdateHelper(NodeMonitor<N> monitor, Action<IEnumerable<N>> updateUpdateAction)
            : base(monitor, updateUpdateAction)
        {
        }
    }

    /// <summary>
    /// Defines the <see cref="UpdateHelper{T, E, N}" />
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="E"></typeparam>
    /// <typeparam name="N"></typeparam>
    public class UpdateHelper<T, E, N> : UpdateHelper<T, E>
        where N : INode where E : IEdge<N>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateHelper{T, E, N}"/> class.
        /// </summary>
        /// <param name="networkMonitor">The networkMonitor<see cref="NetworkMonitor{E, N}"/></param>
        /// <param name="updateAction">The updateAction<see cref="Action{IEnumerable{T}}"/></param>
        public UpdateHelper(NetworkMonitor<E, N> networkMonitor, Action<IEnumerable<T>> updateAction) : base(
            networkMonitor, updateAction)
        {
        }
    }
}
