/*
 * Checks analysed sewers against force-main design limits and records each failure on the sewer
 * through AddError. Validate sends gravity sewers to a single receiving-pressure check and force
 * mains to input checks followed by result checks. Each check is independent, so one sewer can
 * collect several errors. Limits come from the ForceMain section of the design parameters, pipe
 * pressures from the pipe-type catalogue, and hydraulic figures from a new ForceMainCalculator
 * built for each sewer.
 */
using DALSARIO.NodeBranchCompute;
using DALSARIO.Parameters.SewNet;
using DALSARIO.SewNet.SewNetEngine;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.SewNet.SewNetEngine.ForceMain
{
    /// <summary>
    /// Validates the results of the calculation to ensure that the results conform to the specified
    /// performance requirements.
    /// </summary>
    public class SewerValidator
    {
        /// <summary>
        /// Read through _parameters on each access, so it follows whatever ForceMain object the
        /// design holds at the time.
        /// </summary>
        private DALSARIO.Parameters.SewNet.ForceMain _forceMain { get { return _parameters.ForceMain; } }

        private readonly Design _parameters;
        private readonly PipeTypes _pipeTypes;

        private ForceMainSewerProperties Properties(ISewer s)
        {
            // The as-cast yields null for any other sewer type, so this needs a sewer whose type
            // is ForceMainSewerType.
            return (s.SewerType as ForceMainSewerType).Properties;
        }

        public SewerValidator(Design param, PipeTypes pipeTypes)
        {
            _parameters = param;
            _pipeTypes = pipeTypes;
        }

        public void Validate(ISewer sewer, IEnumerable<ISewer> incoming)
        {
            if (sewer.IsGravitySewer)
                ValidateGravity(sewer, incoming);
            else
                ValidateForceMain(sewer, incoming);
        }

        public void ValidateGravity(ISewer sewer, IEnumerable<ISewer> incoming)
        {
            var incomingForceMains = incoming.Where(s => !s.IsGravitySewer);

            // The check is skipped when the receiving-pipe option is off or when no force main
            // feeds this sewer.
            if (_forceMain.CheckReceivingPipe && incomingForceMains.Any())
            {
                // Validate remaining pressure of receiving pipe
                var remainingPressure = incomingForceMains.Max(
                    s => GetCalculator(s).ReceivingPipePressure(s.Gradient));
                // The highest pressure among the incoming force mains, each evaluated at its own
                // gradient, is compared with the normal design pressure of this sewer's own
                // diameter.
                var normalDesignPressure = GetDiameter(sewer).NormalDesignPressure;

                if (remainingPressure > normalDesignPressure)
                    sewer.AddError(ErrorItem.RemainingPressure);
            }
        }

        public void ValidateForceMain(ISewer sewer, IEnumerable<ISewer> incoming)
        {
            ValidateInputs(sewer, incoming);
            ValidateResults(sewer, incoming);
        }

        public void ValidateInputs(ISewer sewer, IEnumerable<ISewer> incoming)
        {
            var flow = Properties(sewer).PumpedFlow;

            // A storage well is needed when any incoming sewer is a gravity sewer, or when there
            // is not exactly one incoming sewer, including when there are none.
            if (incoming.Any(s => s.IsGravitySewer) || incoming.Count() != 1)
            {
                if (!Properties(sewer).UseStorageWell)
                    sewer.AddError(ErrorItem.StorageWell);
            }

            // PumpedFlow is multiplied by 1000 before the comparison, so 0.02 becomes 20 and
            // raises PumpedFlow against a PeakFlow of 25.
            if (flow * 1000 < sewer.PeakFlow)
                sewer.AddError(ErrorItem.PumpedFlow);
        }

        private void ValidateResults(ISewer sewer, IEnumerable<ISewer> incoming)
        {
            var calculator = GetCalculator(sewer);

            // A minimum gradient above the maximum means no gradient meets both bounds, and this
            // is reported as insufficient pump head.
            if (calculator.MinGradient() > calculator.MaxGradient())
                sewer.AddError(ErrorItem.PumpHead);

            var pumpingCycle = calculator.PumpingCyclePerHour();

            if (pumpingCycle < _forceMain.MinPumpingCycle ||
                    pumpingCycle > _forceMain.MaxPumpingCycle)
                sewer.AddError(ErrorItem.PumpingCycle);

            // The reciprocal of the cycles per hour, multiplied by 60, is compared with the well
            // retention limit.
            if ((1 / pumpingCycle) * 60 > _forceMain.MaxWellRetentionTime)
                sewer.AddError(ErrorItem.WellRetentionTime);

            // The calculator's retention time is divided by 60 before it is compared with the pipe
            // retention limit.
            if (calculator.RetentionTime() / 60 > _forceMain.MaxPipeRetentionTime)
                sewer.AddError(ErrorItem.PipeRetentionTime);

            // Normal pressure is compared with the matched diameter's NormalDesignPressure, and
            // surge pressure with its BurstDesignPressure.
            if (calculator.ForceMainPipePressure() > GetDiameter(sewer).NormalDesignPressure)
                sewer.AddError(ErrorItem.ForceMainNormalPressure);

            if (calculator.SurgePressure() > GetDiameter(sewer).BurstDesignPressure)
                sewer.AddError(ErrorItem.ForceMainSurgePressure);

            var velocity = calculator.PipeVelocity();

            // Velocity passes only within the inclusive range from MinVelocity to MaxVelocity.
            if (velocity < _forceMain.MinVelocity ||
                velocity > _forceMain.MaxVelocity)
                sewer.AddError(ErrorItem.Velocity);
        }

        private PipeType GetPipeType(ISewer sewer)
        {
            // Single throws when no pipe type, or more than one, carries the sewer's pipe type
            // name.
            return _pipeTypes.PipesList.Single(t => t.Type == sewer.PipeType);
        }

        private DiameterSet GetDiameter(ISewer sewer)
        {
            // Inner diameters must equal DiameterInMM exactly. More than one match throws, and no
            // match falls back to a new DiameterSet whose pressures are then used as they are.
            var diam =
                GetPipeType(sewer).Diameters.SingleOrDefault(d => d.InnerPipeDiameter == sewer.DiameterInMM);

            if (diam == null)
                diam = new DiameterSet();

            return diam;
        }

        private ForceMainCalculator GetCalculator(ISewer sewer)
        {
            // A new calculator is built on every call, so checking one sewer constructs several.
            return new ForceMainCalculator(sewer, (sewer.SewerType as ForceMainSewerType).Properties, _parameters, GetPipeType(sewer));
        }

    }
}
