using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using devDept.Eyeshot.Entities;
using DALSARIO.MiTS.Common.UI.SF.Extensions;
using Mesh = devDept.Eyeshot.Entities.Mesh;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView;

public class EdgeStyleConverter
{
    private static Dictionary<EdgeStyleType, Mesh.edgeStyleType> EdgeTypeMap { get; } =
        new()
        {
            { EdgeStyleType.NoEdge, Mesh.edgeStyleType.NoEdges },
            { EdgeStyleType.MeshEdge, Mesh.edgeStyleType.Sharp },
            { EdgeStyleType.SmoothEdge, Mesh.edgeStyleType.Angle }
        };

    /// <summary>
    /// Throws KeyNotFoundException for a style that has no entry in EdgeTypeMap.
    /// </summary>
    public static Mesh.edgeStyleType Convert(EdgeStyleType style) => EdgeTypeMap[style];
}
