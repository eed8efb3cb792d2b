/*
 * Lists the six layers of any IInputLayers in a fixed order: the three node layers, then drain,
 * catchment and selection. The sequence is lazy, so each property is read only when enumerated.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using System.Collections.Generic;

namespace DALSARIO.DraNet.Data.Parameters;

public static class IInputLayersExt
{
    public static IEnumerable<ILayer> GetAllLayers(this IInputLayers layers)
    {
        yield return layers.Node;
        yield return layers.NodeMark;
        yield return layers.NodeDetails;

        yield return layers.Drain;
        yield return layers.Catchment;
        yield return layers.Selection;
    }
}
