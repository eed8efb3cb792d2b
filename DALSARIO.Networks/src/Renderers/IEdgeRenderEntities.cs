/*
 * Renderer entities for an edge, with an added list of vdText detail texts.
 */
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using System.Collections.Generic;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.Networks.Renderers
{
    public interface IEdgeRenderEntities : IRendererEntities
    {
        List<vdText> Details { get; }
    }
}
