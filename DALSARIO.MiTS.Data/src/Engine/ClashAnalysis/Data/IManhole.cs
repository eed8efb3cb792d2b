/*
 * A clash-analysis node that exposes its sewer network node as Manhole.
 */
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data
{
    public interface IManhole : INodeClash, IClash
    {
        Node Manhole { get; }
    }
}
