/*
 * Supplies caller-chosen strings to a TextCloud: GetText returns the text for each index from the
 * CustomTexts array, and Create builds a cloud from text/point pairs at a given text height.
 */
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
    // TextCloud with a custom text injection, just create one and set the CustomTexts array before displaying
    public class CustomTextCloud : TextCloud
    {
        public CustomTextCloud() { }
        public CustomTextCloud(vdDocument doc) : base(doc) { }
        public CustomTextCloud(vdDocument doc, gPoints pts, string[] customTexts) : base(doc, pts)
        {
                CustomTexts = customTexts;
        }

        protected override string GetText(int index)
        {
            if (CustomTexts == null) return string.Empty;
            // There is no bounds check, so the array must hold an entry for every index that is
            // asked for.
            return CustomTexts[index];
        }

        public string[] CustomTexts { get; set; }
    
        public static CustomTextCloud Create(List<Tuple<string, gPoint>> texts, double textHeight, vdDocument doc)
        {           
            // Points and texts are taken in the same list order, so text i is placed at point i.
            var gpoint = new gPoints(texts.Select(txt => txt.Item2).ToArray());
            var textValues = texts.Select(txt => txt.Item1).ToArray();

            return new CustomTextCloud(doc, gpoint, textValues) { Height = textHeight };
        }
    }
}
