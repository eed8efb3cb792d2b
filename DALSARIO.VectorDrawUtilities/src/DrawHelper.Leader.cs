using System.Collections.Generic;
using System.Linq;

using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Constants;

namespace DALSARIO.VectorDrawUtilities
{
    public static partial class DrawHelper
    {
        /// <summary>
        /// The hand-made leader with its text justified horizontally by horJust; gives back the
        /// line, the arrow insert and the text it added.
        /// </summary>
        public static IEnumerable<vdFigure> AddCustomLeader(vdDocument activeDoc, vdBlock blk, string txt, double x1, double y1, double x2, double y2, double xTextoffset, double yTextoffset, double arrowScale, vdLayer lyr, vdTextstyle txtStyle, VdConstHorJust horJust)
        {
            AddCustomLeader(activeDoc, blk, txt, x1, y1, x2, y2, xTextoffset, yTextoffset, arrowScale, lyr, txtStyle);
            var container = blk != null ? blk.Entities : activeDoc.ActiveLayOut.Entities;
            var figures = container.Skip(container.Count - 3).ToList();
            ((vdMText)figures[2]).HorJustify = horJust;
            return figures;
        }
    }
}
