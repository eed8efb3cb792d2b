/*
 * Turns multi-line text into a point in one of two ways chosen at construction. With
 * elevationFollowsText, X and Y come from the supplied pointGetter and Z is parsed from the text,
 * so an unparsable string yields nothing. Otherwise the insertion point's own X, Y and Z become
 * the point.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class vdMTextProcessor : EntityProcessor<vdMText>
    {
        private readonly TextProcessor _textProcessor;
        private readonly bool _elevationFollowsText;
        /// <summary>
        /// Supplies the position used in place of the insertion point, and only when elevation
        /// follows the text.
        /// </summary>
        private readonly Func<vdMText, gPoint> _pointGetter;
        public vdMTextProcessor(TextProcessor processor,
            Func<vdMText, gPoint> pointGetter,
            bool elevationFollowsText)
        {
            _textProcessor = processor;
            _pointGetter = pointGetter;
            _elevationFollowsText = elevationFollowsText;
        }

        protected override IEnumerable<Point3D> GetPoint(vdMText mText)
        {
            if (_elevationFollowsText)
            {
                var point = _pointGetter.Invoke(mText);
                return _textProcessor.GetPoint(mText.TextString, point.x, point.y);
            }
            var curr = mText.InsertionPoint;
            return new Point3D(curr.x, curr.y, curr.z).Yield();
        }
    }
}
