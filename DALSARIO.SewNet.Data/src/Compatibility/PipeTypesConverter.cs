/*
 * Converts pipe type tables in both directions between the older PipeTypes format and the current
 * Parameters.PipeTypes model. Each direction clears the target list and rebuilds it with one new
 * pipe type per source entry, copying material values, colour, old and new pipe friction
 * coefficients for three equations, and every diameter set. Colours are converted between media
 * and system colour types on the way.
 */
using DALSARIO.Parameters.SewNet;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Extension;
using System.Linq;

namespace DALSARIO.SewNet.Data.Compatibility
{
    public class PipeTypesConverter
    {
        /// <summary>
        /// Old to new direction; flat Manning, HazenWilliams and ColeBrookWhite fields become
        /// grouped OldPipe and NewPipe coefficients.
        /// </summary>
        public void Convert(PipeTypes source, Parameters.PipeTypes target)
        {
            target.Equation = source.Equation;
            // Clearing first keeps the target in step with the source; an empty source list yields
            // an empty target list.
            target.Types.Clear();
            foreach (var p in source.PipesList)
            {
                var t = new SewerTypes.PipeType
                {
                    Type = p.Type,
                    PoissonRatio = p.PoissonRatio,
                    ModulusOfElasticity = p.ModulusOfElasticity,
                    ColorByLayer = p.ColourByLayer,
                    CustomColor = p.Colour.ToMediaColor(),
                };
                // The coefficients are set through sub-objects that a new PipeType must already
                // hold, since none are created here.
                t.ManningCoefficients.OldPipe = p.Manning_OldPipe;
                t.ManningCoefficients.NewPipe = p.Manning_NewPipe;
                t.HazenWilliamsCoefficients.OldPipe = p.HazenWilliams_OldPipe;
                t.HazenWilliamsCoefficients.NewPipe = p.HazenWilliams_NewPipe;
                t.ColeBrookWhiteCoefficients.OldPipe = p.ColeBrookWhite_OldPipe;
                t.ColeBrookWhiteCoefficients.NewPipe = p.ColeBrookWhite_NewPipe;
                // Diameter sets are appended in source order, one new DiameterSet per entry, with
                // InnerPipeDiameter renamed InnerDiameter.
                t.Diameters.AddRange(p.Diameters.Select(d => new SewerTypes.DiameterSet
                {
                    InnerDiameter = d.InnerPipeDiameter,
                    Thickness = d.Thickness,
                    MinManholeDiameter = d.MinManholeDiameter,
                    NormalDesignPressure = d.NormalDesignPressure,
                    BurstDesignPressure = d.BurstDesignPressure
                }));
                target.Types.Add(t);
            }
        }
        /// <summary>
        /// New to old direction; it also copies PeakFactorCoef and flattens the grouped
        /// coefficients back into separate old and new pipe fields.
        /// </summary>
        public void Convert(Parameters.PipeTypes source, PipeTypes target)
        {
            target.Equation = source.Equation;
            target.PeakFactorCoef = source.PeakFactorCoef;
            target.PipesList.Clear();
            foreach (var p in source.Types)
            {
                var t = new PipeType
                {
                    Type = p.Type,
                    PoissonRatio = p.PoissonRatio,
                    ModulusOfElasticity = p.ModulusOfElasticity,
                    ColourByLayer = p.ColorByLayer,
                    Colour = p.CustomColor.ToSystemColor(),
                    Manning_NewPipe = p.ManningCoefficients.NewPipe,
                    Manning_OldPipe = p.ManningCoefficients.OldPipe,
                    HazenWilliams_NewPipe = p.HazenWilliamsCoefficients.NewPipe,
                    HazenWilliams_OldPipe = p.HazenWilliamsCoefficients.OldPipe,
                    ColeBrookWhite_NewPipe = p.ColeBrookWhiteCoefficients.NewPipe,
                    ColeBrookWhite_OldPipe = p.ColeBrookWhiteCoefficients.OldPipe,
                };
                t.Diameters.AddRange(p.Diameters.Select(d => new DiameterSet
                {
                    InnerPipeDiameter = d.InnerDiameter,
                    Thickness = d.Thickness,
                    MinManholeDiameter = d.MinManholeDiameter,
                    NormalDesignPressure = d.NormalDesignPressure,
                    BurstDesignPressure = d.BurstDesignPressure
                }));
                target.PipesList.Add(t);
            }
        }
    }
}
