/*
 * Models one curve of a horizontal alignment: its radius, design speed, incoming and outgoing
 * spirals, widening, and the current and proposed superelevation. The constructor creates the
 * standard values, then the spirals, then a standards enforcer tied to both the values and this
 * curve. Halt and Resume pass through to that enforcer, and Deserialize wraps its whole load
 * between them. Several read-only values are derived from the neighbouring lines and the curve
 * point. These are LineIn, LineOut and CurvePoint. Serialize and Deserialize must keep the same
 * field order, and DataCorrection patches version 1 records after loading.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.RoadStandards;
using System;

namespace DALSARIO.Road.Data.Entities.Horizontal
{
    /// <summary>
    /// A complex two-point curve (with optional spiral runoffs)
    /// </summary>
    public class HorizontalCurve : Curve<HorizontalPoint, HorizontalLine, HorizontalCurve>, ICurveStandardsConstrained, IMarkedEntity, ISuperelevated, IMESSerializable
    {
        /// <summary>
        /// Keeps the curve within the values in CurveStandardValues; it can be paused with Halt and
        /// restarted with Resume.
        /// </summary>
        private readonly CurveStandardsEnforcer _standardsEnforcer;
        private double _radius;
        private int _designSpeed;

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalCurve" /> class.
        /// </summary>
        public HorizontalCurve()
        {
            // CurveStandardValues must exist before the enforcer is built at the end of the
            // constructor, because the enforcer receives it as an argument.
            CurveStandardValues = new CurveStandardValues(this);
            RaisePropertyChanged(nameof(CurveStandardValues));
            SpiralIn = new HorizontalSpiral();
            RaisePropertyChanged(nameof(SpiralIn));
            SpiralOut = new HorizontalSpiral();
            RaisePropertyChanged(nameof(SpiralOut));
            _standardsEnforcer = new CurveStandardsEnforcer(CurveStandardValues, this);
            
            Widening = new WideningDefinition();
            RaisePropertyChanged(nameof(Widening));
        }


        /// <summary>
        /// The definition of the spiral on the incomming side of the curve.
        /// </summary>
        public HorizontalSpiral SpiralIn { get; private set; }

        /// <summary>
        /// The definition of the spiral on the outgoing side of the curve.
        /// </summary>
        public HorizontalSpiral SpiralOut { get; private set; }

        public CurveStandardValues CurveStandardValues { get; }

        public WideningDefinition Widening { get; }

        public SuperelevationDefinition Superelevation { get => Get<SuperelevationDefinition>(); private set => Set(value); }

        public SuperelevationDefinition ProposedSuperelevation { get => Get<SuperelevationDefinition>(); private set => Set(value); }

        /// <summary>
        /// Does nothing when the curve has no incoming line. Otherwise it builds a fresh
        /// ProposedSuperelevation from LineIn's crossfall, this curve, the given value and the
        /// type. It then copies those same four fields into Superelevation.
        /// </summary>
        public void UpdateProposedSuperelevation(double proposedValue, SuperelevationValueType proposedType)
        {
            if (LineIn != null)
            {
                ProposedSuperelevation = new SuperelevationDefinition() { CrossFallRateIn = LineIn.Crossfall, Curve = this, SuperEValue = proposedValue, Type = proposedType};
                // An existing Superelevation object is updated in place rather than replaced, so
                // holders of the old reference see the new values; a new one is created only when
                // none exists.
                if (Superelevation == null)
                {
                    Superelevation = new SuperelevationDefinition();
                }
                Superelevation.CrossFallRateIn = ProposedSuperelevation.CrossFallRateIn;
                Superelevation.Curve = ProposedSuperelevation.Curve;
                Superelevation.Type = ProposedSuperelevation.Type;
                Superelevation.SuperEValue = ProposedSuperelevation.SuperEValue;
            }
        }
        

        /// <summary>
        /// Null when there is no curve point; the attribute names CurvePoint.Mark as the source.
        /// </summary>
        [Delegator(nameof(CurvePoint), nameof(Mark))]
        public string Mark => CurvePoint?.Mark;

        /// <summary>
        /// Flag to indicate if the horizontal curve is a left turning curve.
        /// </summary>
        [Delegator(nameof(CurvePoint))]
        [Delegator(nameof(LineIn), nameof(HorizontalLine.FromPoint))]
        [Delegator(nameof(LineIn), nameof(HorizontalLine.ToPoint))]
        public bool IsLeftTurning
        {
            get
            {
                // When any of the three defining points is missing, the curve is reported as left
                // turning by default.
                if (LineIn == null || LineIn.FromPoint == null || CurvePoint == null || LineOut == null || LineOut.ToPoint == null)
                    return true;

                // For horizontal curve with clockwise orientation, its superelevation
                // should be negative value
                var inLine = new LineD(LineIn.FromPoint.Position, CurvePoint.Position);
                // The turn direction comes from which side of the incoming chord (from LineIn's
                // start to the curve point) the outgoing line's end point lies on.
                var outLinePt = LineOut.ToPoint.Position;
                return inLine.IsPtOnLeftSide(outLinePt);
            }
        }

        /// <summary>
        /// Gets the maximum rate of super elevation.
        /// </summary>
        [Delegator(nameof(CurveStandardValues), nameof(CurveStandardValues.MaxSuperElevationRate))]
        public double MaxSuperelevationRate => CurveStandardValues.MaxSuperElevationRate;

        [Delegator(nameof(LineIn), nameof(HorizontalLine.Crossfall))]
        public CrossfallDefinition CrossfallIn
        {
            get
            {
                // Without an incoming line, a new default CrossfallDefinition is returned on each
                // read, so edits made through it are not kept anywhere.
                return LineIn != null ? LineIn.Crossfall : new CrossfallDefinition();
            }
        }

        public double Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                // Negative radii are clamped, so setting -5 stores 0; a change is only raised when
                // the stored value actually differs.
                if (value < 0)
                    value = 0;

                if (_radius != value)
                {
                    _radius = value;
                    RaisePropertyChanged(nameof(Radius));
                }
            }
        }

        public int DesignSpeed
        {
            get
            {
                return _designSpeed;
            }
            set
            {
                if (_designSpeed != value)
                {
                    value = (int)Math.Round((double)value);
                    _designSpeed = value;
                    RaisePropertyChanged(nameof(DesignSpeed));
                }
            }
        }

        uint IMESSerializable.Version => 2;

        /// <summary>
        /// The write order here must match the read order in Deserialize; ProposedSuperelevation
        /// and Superelevation may be null at this point if UpdateProposedSuperelevation was never
        /// called.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(SpiralIn);
            writer.Write(SpiralOut);
            writer.Write(CurveStandardValues);
            writer.Write(Widening);
            writer.Write(DesignSpeed);
            writer.Write(ProposedSuperelevation);
            writer.Write(Superelevation);
            writer.Write(Radius);
        }

        public override void Halt()
        {
            _standardsEnforcer.Halt();
        }

        public override void Resume()
        {
            _standardsEnforcer.Resume();
        }
        /// <summary>
        /// Version 1 records carry no usable runout lengths, so both spirals are reset to the
        /// suggested runout length from the standard values.
        /// </summary>
        private void DataCorrection(uint version)
        {
            if (version == 1)
            {
                SpiralIn.UserDefineRunoutLength = CurveStandardValues.SuggestedRunoutLength;
                SpiralOut.UserDefineRunoutLength = CurveStandardValues.SuggestedRunoutLength;
            }
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                // The enforcer is halted so that the values read below are stored without
                // standards adjustments; the finally block resumes it even if reading fails.
                Halt();
                // The spirals are read into temporaries and copied into the existing instances at
                // the end, so the SpiralIn and SpiralOut objects keep their identity.
                var spiralIn = reader.ReadObject<HorizontalSpiral>();
                var spiralOut = reader.ReadObject<HorizontalSpiral>();
                reader.ReadObject(CurveStandardValues);
                reader.ReadObject(Widening);
                DesignSpeed = reader.ReadInt32();
                // A missing definition is replaced by an empty one, and Curve is pointed back at
                // this curve because the read object is not linked to it.
                ProposedSuperelevation = reader.ReadObject<SuperelevationDefinition>() ?? new SuperelevationDefinition();
                ProposedSuperelevation.Curve = this;
                Superelevation = reader.ReadObject<SuperelevationDefinition>() ?? new SuperelevationDefinition();
                Superelevation.Curve = this;
                Radius = reader.ReadDouble();
                SpiralIn.CopyFrom(spiralIn);
                SpiralOut.CopyFrom(spiralOut);
            }
            finally
            {
                // The correction runs before Resume, so it also happens while the enforcer is
                // halted; it runs even when reading threw.
                DataCorrection(version);
                Resume();
            }
        }
    }
}
