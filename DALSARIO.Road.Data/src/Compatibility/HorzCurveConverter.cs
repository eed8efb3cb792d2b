/*
 * Copies one legacy engine curve's settings onto a horizontal curve that already exists in the new
 * model: road standards, design speed, radius, spiral run-off lengths, proposed and applied
 * superelevation, and curve widening. Only these values are written and the target's geometry is
 * left alone. The caller must therefore create the curve first, as RoadStringConverter does when
 * it adds points before converting curves by position.
 */
using System;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Parameters.Design;
using SpiralWideningType = DALSARIO.Road.Data.Entities.CurveWidening.SpiralWideningType;
using VehicleType = DALSARIO.Road.Data.Entities.CurveWidening.VehicleType;

namespace DALSARIO.Road.Data.Compatibility
{
    public class HorzCurveConverter
    {
        private readonly HorzLineConverter _lineConverter;
        private readonly HorzPointConverter _pointConverter;
        private readonly HorzSpiralConverter _spiralConverter = new HorzSpiralConverter();
        private readonly RoadStandardsConverter _standardsConverter = new RoadStandardsConverter();
        private readonly DesignParams.StandardType _designStandard;

        public HorzCurveConverter(HorzLineConverter lineConverter, HorzPointConverter pointConverter,
            DesignParams.StandardType designStandards)
        {
            _lineConverter = lineConverter;
            _pointConverter = pointConverter;
            _designStandard = designStandards;
        }

        /// <summary>
        /// Every target sub-object (standard values, spirals, both superelevations, widening) must
        /// already exist, since values are written into it rather than replacing it.
        /// </summary>
        public void Convert(HorzCurve old, HorizontalCurve target)
        {
            _standardsConverter.Convert(old, target.CurveStandardValues);

            target.DesignSpeed = old.UserDesignSpeed;
            target.Radius = old.Radius;
            // Only each spiral's defined length carries over, as its run-off length.
            _spiralConverter.Convert(old.SpiralIn, target.SpiralIn);
            _spiralConverter.Convert(old.SpiralOut, target.SpiralOut);
            // Proposed and applied superelevation are copied separately, each with its value and
            // type, so a curve whose applied value differs from the proposed one keeps both.
            target.ProposedSuperelevation.SuperEValue = old.ProposedSuperElevation.SuperEValue;
            target.ProposedSuperelevation.Type = old.ProposedSuperElevation.Type;
            target.Superelevation.SuperEValue = old.SuperElevation.SuperEValue;
            target.Superelevation.Type = old.SuperElevation.Type;
            target.Widening.IsUserDefined = old.UserDefinedCurveWidening;
            target.Widening.WideningAmount = old.CurveWidening;
            target.Widening.DoApply = old.ApplyCurveWidening;
        }
    }
}
