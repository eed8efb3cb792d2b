/*
 * Maps the data layer's edge style onto the Eyeshot mesh edge style through one fixed static
 * lookup table.
 */
using System.Collections.Generic;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Parameters;
using devDept.Eyeshot.Entities;
using DALSARIO.MiTS.Common.UI.SF.Extensions;
using Mesh = devDept.Eyeshot.Entities.Mesh;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView;

public class EdgeStyleConverter
{
    /// <summary>
    /// Each style maps to the mesh value of the same name, so Sharp gives Mesh.edgeStyleType.Sharp;
    /// only None, Sharp and Free have entries.
    /// </summary>
    private static Dictionary<EdgeStyleType, Mesh.edgeStyleType> EdgeTypeMap { get; } =
        new()
        {
            { EdgeStyleType.None, Mesh.edgeStyleType.None },
            { EdgeStyleType.Sharp, Mesh.edgeStyleType.Sharp },
            { EdgeStyleType.Free, Mesh.edgeStyleType.Free }
        };

    /// <summary>
    /// Throws KeyNotFoundException for a style that has no entry in EdgeTypeMap.
    /// </summary>
    public static Mesh.edgeStyleType Convert(EdgeStyleType style) => EdgeTypeMap[style];
}
