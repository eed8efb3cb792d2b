/*
 * Produces platform marks from the prefix "Platform " and a number. The used-mark set is seeded
 * once, here, from the marks of the platforms present at construction, and duplicate marks
 * collapse into one entry.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Engine.Entities;

public class PlatformMarkGenerator : PrefixedNumericMarkGenerator
{
    private readonly PlatformCollection _masterPlatformCollection;

    public PlatformMarkGenerator(PlatformCollection masterPlatformCollection)
        : base("Platform ")
    {
        this._masterPlatformCollection = masterPlatformCollection;

        this.UsedMarks = new HashSet<string>(this._masterPlatformCollection.Select(p => p.Mark));
    }
}
