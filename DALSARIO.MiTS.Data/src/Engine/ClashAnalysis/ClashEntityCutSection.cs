/*
 * Pairs an edge geometry with a list of line pairs forming its cut section. Both are stored as
 * given, so the list is the caller's own instance, not a copy.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Networks.EdgeGeometries;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public class ClashEntityCutSection
    {
        #region Properties

        public EdgeGeometry EdgeGeometry { get; }

        public List<Tuple<LineD, LineD>> CutSection { get; }

        #endregion

        #region Constructors

        public ClashEntityCutSection(EdgeGeometry edgeGeometry, List<Tuple<LineD, LineD>> cutSection)
        {
            EdgeGeometry = edgeGeometry;
            CutSection = cutSection;
        }

        #endregion
    }
}
