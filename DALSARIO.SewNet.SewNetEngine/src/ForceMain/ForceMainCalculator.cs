/*
 * Computes the hydraulic checks for one pumped force main: velocity, friction and minor head
 * losses, remaining head at the outlet, retention time, normal and surge pressures, and pump cycle
 * timing for an optional storage well. Pipe geometry and flow come from the ISewer. Pump, well and
 * valve settings come from ForceMainSewerProperties. Fluid and material data come from the design
 * parameters and the PipeType given to the constructor. Results are recomputed from these inputs
 * on each call, and SatisfiesParameters combines them into one pass or fail test against the
 * limits in a Parameter.
 */
using DALSARIO.Parameters;
using DALSARIO.SewNet.SewNetEngine.AnalysisStates;
using System;
using System.Linq;
using DALSARIO.Parameters.SewNet;

namespace DALSARIO.SewNet.SewNetEngine.ForceMain
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public class ForceMainCalculator
    {
        /// <summary>
        /// The stored reference backs the read-through properties below, so later changes to this
        /// object show up in later calculations.
        /// </summary>
        private ForceMainSewerProperties _inputs;
        public double InvertLevel1;
        /// <summary>
        /// Null when the storage well is off, which makes PumpingCycleDuration and
        /// PumpingCyclePerHour return null.
        /// </summary>
        public double? StorageWellArea
        {
            get => _inputs.UseStorageWell ? _inputs.StorageWellArea : null;
        }
        /// <summary>
        /// Null when the valve is off; otherwise RemainingPressureHead caps its result at this
        /// value.
        /// </summary>
        public double? PressureReducingValveLimit
        {
            get => _inputs.UseValve ? _inputs.PressureReducingValveLimit : null;
        }
        public double PumpedFlow { get => _inputs.PumpedFlow; }
        public double PumpHead { get => _inputs.PumpHead; }
        public double StorageWellOperatingVolumeDepth { get => _inputs.StorageWellOperatingVolumeDepth; }
        public double StorageWellExtraDepthForPump { get => _inputs.StorageWellExtraDepthForPump; }
        public double StorageWellExtraDepthForAlarm { get => _inputs.StorageWellExtraDepthForAlarm; }
        public double CoefficientForSumOfMinorLosses { get => _inputs.CoefficientForSumOfMinorLosses; }
        public int ForceMainSupportCondition { get => _inputs.ForceMainSupportCondition; }

        public double? invertLevel2;
        public double GroundLevel2;
        /// <summary>
        /// Flow and length are both scaled by 1/1000 from the sewer's stored values before any
        /// formula uses them.
        /// </summary>
        public double AverageIncomingFlow { get => _sewer.AverageFlow / 1000; }
        public double LengthOfPipe { get => _sewer.Length / 1000; }
        /// <summary>
        /// Friction uses the pipe type's old-pipe Hazen-Williams coefficient.
        /// </summary>
        public double HazenWilliamsCoefficient { get => _pipeType.HazenWilliams_OldPipe; }
        public double SewageDensity { get => _sewageProperties.SewageDensity; }
        public double BulkModusOfElasticity { get => _sewageProperties.BulkModulus; }
        public double ModulusOfElasticity { get => _pipeType.ModulusOfElasticity; }
        public double PoissonRatio { get => _pipeType.PoissonRatio; }
        public double InnerDiameterFM { get => _sewer.DiameterM; }

        public double MinimumDepth;

        public double Gravity = 9.81;
        public double PI = Math.PI;

        private ISewer _sewer;

        private readonly Parameters.SewNet.ForceMain _parameters;
        private readonly SewageProperties _sewageProperties;
        private readonly PipeType _pipeType;
        private readonly Design _diameters;

        /// <summary>
        /// The param argument supplies both the force-main limits and the sewage properties.
        /// </summary>
        public ForceMainCalculator(ISewer s, ForceMainSewerProperties forceMain, Parameters.SewNet.Design param, PipeType fmType)
        {
            _sewer = s;
            _inputs = forceMain;
            _parameters = param.ForceMain;
            _sewageProperties = param.SewageProperties;
            _diameters = param;
            _pipeType = fmType;

        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first failed check. RetentionTime is divided by 60
        /// here, and PipeRetentionTimeValid multiplies the limit by 60. Remaining head is taken at
        /// MaxGradient, a zero gradient, so only pump head minus losses counts. Thresholds come
        /// from _param, not from the design given to the constructor.
        /// </summary>
        public bool SatisfiesParameters(Parameter _param)
        {
            return PipeRetentionTimeValid(_param, RetentionTime() / 60)                         //  Pipe retention time is valid
                && SurgePressure() <= GetDiameter(_param, _sewer).BurstDesignPressure           //  Surge pressure OK
                && ForceMainPipePressure() <= GetDiameter(_param, _sewer).NormalDesignPressure  //  Normal pressure OK
                && PipeVelocity() <= _param.SewNetDesign.ForceMain.MaxVelocity                  //  Velocity below maximum
                && PipeVelocity() >= _param.SewNetDesign.ForceMain.MinVelocity                  //  Velocity above minimum
                && RemainingPressureHead(MaxGradient()) >= _param.SewNetDesign.ForceMain.MinRemainingHead;    // Remaing pressure head is large enough
        }

        /// <summary>
        /// Single throws InvalidOperationException unless exactly one pipe type matches the sewer's
        /// type and exactly one diameter exactly equals its DiameterInMM.
        /// </summary>
        public DiameterSet GetDiameter(Parameter _param, ISewer s) => _param.SewNetPipeTypes.PipesList.Single(p => p.Type == s.PipeType).Diameters.Single(d => d.InnerPipeDiameter == s.DiameterInMM);

        private bool PipeRetentionTimeValid(Parameter _param, double retentionTime) => retentionTime < _param.SewNetDesign.ForceMain.MaxPipeRetentionTime * 60;

        /// <summary>
        /// Fill time V/Qin plus empty time V/(Qp−Qin), in seconds, divided by 60. Example: depth 1
        /// and area 3 give V = 3. With Qin = 0.01 and Qp = 0.04, this is 300 + 100 = 400, or 6.67.
        /// A zero divisor yields infinity, not an exception.
        /// </summary>
        public double? PumpingCycleDuration() => StorageWellArea is null
            ? null
            : (StorageWellOperatingVolumeDepth * (double)StorageWellArea / AverageIncomingFlow +
               StorageWellOperatingVolumeDepth * (double)StorageWellArea / (PumpedFlow - AverageIncomingFlow)) /
              60;

        /// <summary>
        /// The lifted division returns null when the duration is null; a 6.67 cycle gives 9.
        /// </summary>
        public double? PumpingCyclePerHour()
        {
            const double minutesInHour = 60;
            return minutesInHour / PumpingCycleDuration();
        }

        /// <summary>
        /// An explicit invertLevel2 wins; otherwise the level is MinimumDepth below GroundLevel2.
        /// </summary>
        private double InvertLevel2() => invertLevel2 ?? GroundLevel2 - MinimumDepth;

        /// <summary>
        /// Flow divided by the full bore area πD²/4. Example: Q = 0.05 and D = 0.2 give an area of
        /// 0.0314 and v ≈ 1.59.
        /// </summary>
        public double PipeVelocity() => 4 * PumpedFlow / (PI * InnerDiameterFM * InnerDiameterFM);

        public double VelocityHead() => PipeVelocity() * PipeVelocity() / (2 * Gravity);

        /// <summary>
        /// Hazen-Williams friction loss in metres: 6.82·(v/C)^1.85·L/D^1.167.
        /// </summary>
        public double FrictionLoss() => 6.82 * Math.Pow(PipeVelocity() / HazenWilliamsCoefficient, 1.85) *
                                        LengthOfPipe / Math.Pow(InnerDiameterFM, 1.167);

        /// <summary>
        /// Friction loss plus minor losses K·v²/2g; unlike RemainingPressureHead, there is no
        /// geometric term.
        /// </summary>
        public double HeadLoss()
        {
            double velocityLoss = CoefficientForSumOfMinorLosses * VelocityHead();
            return FrictionLoss() + velocityLoss;
        }

        /// <summary>
        /// A positive gradient adds head over the length. Example: pump head 30, gradient 0,
        /// friction 5 and minor 1 give 24; a valve limit of 20 caps this to 20.
        /// </summary>
        public double RemainingPressureHead(double gradient)
        {
            double geometricLoss = gradient * LengthOfPipe;
            double frictionLoss = FrictionLoss();
            double velocityLoss = CoefficientForSumOfMinorLosses * VelocityHead();
            double headCalc = PumpHead + geometricLoss - frictionLoss - velocityLoss;
            if (PressureReducingValveLimit.HasValue) 
            {
                headCalc = Math.Min(headCalc, PressureReducingValveLimit.Value);
            }
            return headCalc;
        }

        /// <summary>
        /// Same sum as RemainingPressureHead without the valve cap, so the result can exceed
        /// PressureReducingValveLimit.
        /// </summary>
        public double PressureHead(double gradient)
        {
            double geometricLoss = gradient * LengthOfPipe;
            double frictionLoss = FrictionLoss();
            double velocityLoss = CoefficientForSumOfMinorLosses * VelocityHead();
            return PumpHead + geometricLoss - frictionLoss - velocityLoss;
        }

        public double MinGradient() => GradientFor(_parameters.MinRemainingHead);

        public double MaxGradient() => 0;

        /// <summary>
        /// Solves PumpHead + S·L − friction − minor = target for S. Example: target 5, friction 5,
        /// minor 1, pump 30 and L 2 give (5+5+1−30)/2 = −9.5.
        /// </summary>
        private double GradientFor(double remainingPressureHead)
        {
            double frictionLoss = FrictionLoss();
            double velocityLoss = CoefficientForSumOfMinorLosses * VelocityHead();
            return (remainingPressureHead + frictionLoss + velocityLoss - PumpHead) / LengthOfPipe;
        }

        /// <summary>
        /// Pipe volume L·πD²/4 divided by the pumped flow.
        /// </summary>
        public double RetentionTime() => LengthOfPipe * PI / 4 * InnerDiameterFM * InnerDiameterFM / PumpedFlow;

        /// <summary>
        /// Hydrostatic pressure ρ·g·h on the pump head, scaled by 1e-6; it is compared with the
        /// diameter's NormalDesignPressure.
        /// </summary>
        public double ForceMainPipePressure() => SewageDensity * Gravity * PumpHead / 1e+6;

        public double ReceivingPipePressure(double myGradient) => SewageDensity * Gravity * RemainingPressureHead(myGradient) / 1e+6;

        /// <summary>
        /// Restraint factor used by PressureWaveVelocity. With ν = 0.3, case 1 gives 0.95, case 2
        /// gives 0.91 and case 3 gives 1. Any other value throws.
        /// </summary>
        public double PipeSupportCoefficient()
        {
            double v = PoissonRatio;
            switch (ForceMainSupportCondition)
            {
                case 1: return 1.25 - v;
                case 2: return 1 - v * v;
                case 3: return 1.0;
                default: throw new NotSupportedException("Pipe is not supported. Haha. Get it?");
            }
        }

        /// <summary>
        /// Scaled by 1/1000 so that the D/e ratio in PressureWaveVelocity pairs it with the
        /// metre-based DiameterM.
        /// </summary>
        public double PipeWallThickness() => _pipeType.Diameters.Single(d => d.InnerPipeDiameter == _sewer.DiameterInMM).Thickness / 1000.0;

        /// <summary>
        /// Wave speed a = √(K/ρ) / √(1 + (K/E)·(D/e)·c). Stiffer or thicker pipe makes the root
        /// nearer 1, so a approaches the speed in the liquid alone.
        /// </summary>
        public double PressureWaveVelocity() => Math.Sqrt(BulkModusOfElasticity / SewageDensity) /
                                                Math.Sqrt(1 + (BulkModusOfElasticity / ModulusOfElasticity) *
                                                         (InnerDiameterFM / PipeWallThickness()) *
                                                         PipeSupportCoefficient());

        /// <summary>
        /// Joukowsky surge ρ·a·v, divided by 1000, which SatisfiesParameters compares with
        /// BurstDesignPressure.
        /// </summary>
        public double SurgePressure() => PressureWaveVelocity() * PipeVelocity() * SewageDensity / 1000;
    }
}
