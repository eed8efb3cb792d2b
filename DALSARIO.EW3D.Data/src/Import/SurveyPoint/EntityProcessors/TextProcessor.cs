/*
 * Reads an elevation from label text: the shared TextPreProcessor rewrites the text,
 * double.TryParse reads it with the current culture, and a parse failure yields an empty sequence
 * instead of a point.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint.EntityProcessors
{
    public class TextProcessor
    {
        public TextPreProcessor TxtPreProcessor { get; }

        public TextProcessor(TextPreProcessor preProcessor)
        {
            TxtPreProcessor = preProcessor;
        }

        public IEnumerable<Point3D> GetPoint(string text, double x, double y)
        {
            double z;
            if (double.TryParse(TxtPreProcessor.Process(text), out z))
            {
                yield return new Point3D(x, y, z);
            }
        }
    }
}
