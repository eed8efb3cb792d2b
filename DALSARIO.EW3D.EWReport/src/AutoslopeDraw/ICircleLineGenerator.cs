/*
 * Declares a contract that builds a list of arcs from a platform condition and a sub-platform.
 */
namespace DALSARIO.EW3D.EWReport.AutoslopeDraw
{
    using System.Collections.Generic;

    using DALSARIO.EW3D.EWData;
    using DALSARIO.Geometry;

    public interface ICircleLineGenerator
    {
        List<Arc> Generate(PlatFormCondition platFormCondition, SubPlatform subPlatform);
    }
}
