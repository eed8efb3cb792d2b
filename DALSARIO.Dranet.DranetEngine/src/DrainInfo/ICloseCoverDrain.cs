/*
 * Covered drains expose read-only cover depths and opening count, plus a write-only size flag.
 */
using System;

namespace DALSARIO.Dranet.DranetEngine.DrainInfo
{
    public interface ICloseCoverDrain
    {
        double TotalMinCover{get;}
        double CoverDepth{get;}
        Boolean FixBranchSizeBecauseOK{set;}
        uint NOpening { get; }
    }
}
