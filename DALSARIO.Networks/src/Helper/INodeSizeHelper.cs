/*
 * Gives a node's inner and outer size and exposes a SizeChanged event.
 */
using DALSARIO.Networks.Data;
using System;

namespace DALSARIO.Networks.Helper
{
    public interface INodeSizeHelper
    {
        double GetInnerSize(INode node);

        double GetOuterSize(INode node);

        event EventHandler SizeChanged;
    }
}
