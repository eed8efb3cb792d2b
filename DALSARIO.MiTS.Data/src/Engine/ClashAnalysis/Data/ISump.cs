/*
 * A clash-analysis node that exposes its drainage network node as Sump.
 */
using DALSARIO.DraNet.Data;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data
{
    public interface ISump : INodeClash, IClash
    {
        INode Sump { get; }
    }
}
