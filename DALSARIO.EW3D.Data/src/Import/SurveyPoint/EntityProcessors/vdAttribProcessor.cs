/*
 * Reads an attribute as text: the entity is cast to vdText and its string and insertion X and Y go
 * to the shared TextProcessor, so Z comes from the text and an unparsable string yields no point.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class vdAttribProcessor : EntityProcessor<vdAttrib>
    {
        private readonly TextProcessor _textProcessor;
        public vdAttribProcessor(TextProcessor processor)
        {
            _textProcessor = processor;
        }

        protected override IEnumerable<Point3D> GetPoint(vdAttrib entity)
        {
            var text = (vdText)entity;
            return _textProcessor.GetPoint(text.TextString, text.InsertionPoint.x, text.InsertionPoint.y);
        }
    }
}
