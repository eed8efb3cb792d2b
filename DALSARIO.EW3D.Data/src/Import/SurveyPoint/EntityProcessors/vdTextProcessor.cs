/*
 * Turns a single-line text into a point at its insertion point. With elevationFollowsText, Z is
 * parsed from the text by the shared TextProcessor and a failed parse yields nothing; otherwise
 * the insertion point's own Z is kept.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class vdTextProcessor : EntityProcessor<vdText>
    {
        private readonly TextProcessor _textProcessor;
        private readonly bool _elevationFollowsText;
        public vdTextProcessor(TextProcessor processor, bool elevationFollowsText)
        {
            _textProcessor = processor;
            _elevationFollowsText = elevationFollowsText;
        }

        protected override IEnumerable<Point3D> GetPoint(vdText text)
        {
            var curr = text.InsertionPoint;
            if (_elevationFollowsText)
            {
                return _textProcessor.GetPoint(text.TextString, curr.x, curr.y);
            }
            return new Point3D(curr.x, curr.y, curr.z).Yield();
        }
    }
}
