/*
 * Copies the old plan, long-section and cross-section drawing settings into the new OutputParams.
 * Most values are assigned one to one. The decimal-place counts and the grid spacing are cast to
 * uint. The old cross-section type is reduced to one of two new section types.
 */
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.Road.Data.Entities.CrossSections;
using DALSARIO.Road.Data.Parameters.Layers;
using DALSARIO.Parameters;
using static DALSARIO.Parameters.Road.CrossSectDetailLayers;
using RoadParameters = DALSARIO.Road.Data.Parameters;
using DALSARIO.Parameters.Detailing;

namespace DALSARIO.Road.Data.Compatibility
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public class OutputParamsConverter
    {
        public void Convert(Parameter old, RoadParameters.Output.OutputParams newOutput)
        {

            // Horizontal Output
            newOutput.Horizontal.Parameters.ChainageDistance = old.RoadDetailLayers.ChainageDistance;

            // The cast to uint is unchecked by default, so the old decimal count must be
            // non-negative to keep its meaning.
            newOutput.Horizontal.Parameters.DecimalPlaces = (uint) old.RoadDetailLayers.DecimalPoint;

            newOutput.Horizontal.Parameters.SuperelevationAnnotation = old.RoadDetailLayers.ShowSEAnnotations;


            // Vertical
            newOutput.Vertical.Parameters.BreakInterval = old.RoadLongSectDetailLayers.BreakInterval;

            // The vertical settings all come from the old long-section detail layers.
            newOutput.Vertical.Parameters.ChainageInterval = old.RoadLongSectDetailLayers.ChainageInterval;

            newOutput.Vertical.Parameters.Datum.AutoDatum = old.RoadLongSectDetailLayers.AutoDatum ;

            newOutput.Vertical.Parameters.Datum.DatumLevel = old.RoadLongSectDetailLayers.DatumLevel;


            // The long section keeps its own decimal-place count, separate from the plan count
            // above.
            newOutput.Vertical.Parameters.DecimalPlaces = (uint) old.RoadLongSectDetailLayers.DecimalPoint;

            // The grid interval is converted to an unsigned value in the same way as the decimal
            // counts.
            newOutput.Vertical.Parameters.GridVerticalSpacing =  (uint) old.RoadLongSectDetailLayers.DatumGridYInterval;

            // Horizontal and vertical scales are assigned directly: the old HorizontalScale feeds
            // HorizontalScale, and likewise for VerticalScale.
            newOutput.Vertical.Parameters.HorizontalScale = old.RoadLongSectDetailLayers.HorizontalScale;
            newOutput.Vertical.Parameters.VerticalScale = old.RoadLongSectDetailLayers.VerticalScale;

            // The cross-section interval and offsets come from the old cross-section settings, not
            // from the long-section ones used above.
            newOutput.CrossSection.Parameters.Interval = old.RoadCrossSectDetailLayers.ChainageInterval;
            newOutput.CrossSection.Parameters.LeftOffset = old.RoadCrossSectDetailLayers.XSLHSOffset;

            newOutput.CrossSection.Parameters.RightOffset = old.RoadCrossSectDetailLayers.XSRHSOffset;

            // Only CombinedCutFill becomes CombineCutFill; every other old section type becomes
            // SeparateCutFill.
            newOutput.CrossSection.Parameters.SectionType = old.RoadCrossSectDetailLayers.TypeOfCrossSection
                    == CrossSectionType.CombinedCutFill? 
                    CrossSectionParams.CrossSectionType.CombineCutFill
                    : CrossSectionParams.CrossSectionType.SeparateCutFill;
        }
    }
}
