/*
 * Holds a VectorDraw connection line and insert as a renderer entity pair, and exposes both as
 * figures.
 */
using System.Collections.Generic;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering.MovableTable
{
    public class Entities(vdLine line, vdInsert insert) : IRendererEntities
    {
        public vdLine ConnectionLine { get; } = line;
        public vdInsert Insert { get; } = insert;
        
        public IEnumerable<vdFigure> Figures
        {
            get
            {
                // The iterator yields two figures, always the line before the insert.
                yield return ConnectionLine;
                yield return Insert;
            }
        }
    }
}
