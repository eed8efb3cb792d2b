/*
 * Fixed identifying names that each feature drawing returns from its Name property.
 */
using System;

namespace DALSARIO.EW3D.EWReport.View
{
    public static class FeatureDrawingNames
    {
        public static readonly String CutLine = "CutLine";
        public static readonly String RetainingStructures = "RetainingStructures";
        public static readonly String Grid = "Grid";
        public static readonly String Tracing = "Tracing";
        public static readonly String Contours = "Contours";
    }
}
