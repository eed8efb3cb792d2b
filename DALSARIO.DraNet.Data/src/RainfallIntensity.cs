/*
 * Supplies a drain's rainfall intensity in mm/h, either as a user-entered value or as a lazily
 * computed IDF result. The result is cached together with its calculator. Any change to the
 * watched location or design settings, to MSMA2, or to this object's own inputs clears both caches
 * and raises Value. Only the user flag and user value are serialized, so the computed value is
 * rebuilt after loading.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using System.ComponentModel;
using System.Linq;
using DALSARIO.DraNet.Data.Parameters;

namespace DALSARIO.DraNet.Data
{
    /// <summary>
    /// Rainfall intensity property of <see cref="Drain"/> 
    /// </summary>
    public class RainfallIntensity : ObservableObject, IMESSerializable
    {
        private Parameters.Parameters _parameters;
        private IIDFCalculator _calc;
        private double? _rainfallIntensity;

        /// <summary>
        /// Design parameters of the drain result
        /// </summary>
        public Parameters.Parameters Parameters
        {
            get => _parameters;
            set
            {
                // Parameters here still reads the old object, so unsubscribing must happen before
                // _parameters is overwritten; doing it afterwards would detach from the new object
                // and leave the old one attached.
                if (_parameters != null)
                {
                    PropertyChangedEventManager.RemoveHandler(Parameters.Location, OnPropertyChanged, nameof(Parameters.Location.Current));
                    PropertyChangedEventManager.RemoveHandler(Parameters.Location, OnPropertyChanged, nameof(Parameters.Location.LocationMonitor));
                    PropertyChangedEventManager.RemoveHandler(Parameters.Design, OnPropertyChanged, nameof(Parameters.Design.ARI));
                    PropertyChangedEventManager.RemoveHandler(Parameters.Design, OnPropertyChanged, nameof(Parameters.Design.IncludeCCF));
					PropertyChangedEventManager.RemoveHandler(Parameters.Location.MSMA2, OnPropertyChanged, string.Empty);
				}
                _parameters = value;
                if (value != null)
                {
                    PropertyChangedEventManager.AddHandler(Parameters.Location, OnPropertyChanged, nameof(Parameters.Location.Current));
                    PropertyChangedEventManager.AddHandler(Parameters.Location, OnPropertyChanged, nameof(Parameters.Location.LocationMonitor));
                    PropertyChangedEventManager.AddHandler(Parameters.Design, OnPropertyChanged, nameof(Parameters.Design.ARI));
                    PropertyChangedEventManager.AddHandler(Parameters.Design, OnPropertyChanged, nameof(Parameters.Design.IncludeCCF));
                    PropertyChangedEventManager.AddHandler(Parameters.Location.MSMA2, OnPropertyChanged, string.Empty);
                    // Forces recomputation against the newly assigned parameters.
                    OnPropertyChanged();
                }
            }
        }
        
        /// <summary>
        /// Drain of this property
        /// </summary>
        public Drain Drain { get; }
        
        public RainfallIntensity(Drain drain)
        {
            Drain = drain;
            // Raised after assignment so that listeners of Drain see the drain once it has been
            // set.
            RaisePropertyChanged(nameof(Drain));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender,args);
            OnPropertyChanged(sender, args);
        }

        private void OnPropertyChanged(object sender = null, PropertyChangedEventArgs e = null)
        {
            // A call without arguments always invalidates. Any event except this object's own
            // Value notification also invalidates, including IsUserDefined, UserValue and upstream
            // changes. Skipping Value itself stops the raise below from re-entering here
            // endlessly.
            if (e == null || sender != this || e.PropertyName != nameof(Value))
            {
                _calc = null;
                _rainfallIntensity = null;
                RaisePropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Total area of drain catchments
        /// </summary>
        [Delegator(nameof(Drain), nameof(DALSARIO.DraNet.Data.Drain.Catchments), Delegator.Many, nameof(DALSARIO.DraNet.Data.Catchment.Area))]
        public double CatchmentAreakm2 => Drain.Catchments.Sum(catchm => catchm.Area * 1e-12);

        /// <summary>
        /// Time of concentration of the drain 
        /// </summary>
        [Delegator(nameof(Drain), nameof(DALSARIO.DraNet.Data.Drain.ConcentrationTime), nameof(ConcentrationTime.Value))]
        private double TimeOfConcentration => Drain.ConcentrationTime.Value;

        public bool IsUserDefined
        {
            get => Get<bool>();
            set => Set(value);
        }

        public double UserValue
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Value of rainfall intensity property, measured in mm/h
        /// </summary>
        public double Value
        {
            get
            {
                // A user value overrides the calculation entirely and leaves the caches untouched.
                if (IsUserDefined)
                    return UserValue;

                // The calculator is built once per invalidation. Its area and duration are fixed
                // here, so later input changes reach it only through OnPropertyChanged. A NaN time
                // of concentration becomes a storm duration of 0.
                if (_calc == null && Parameters != null)
                {
                    _calc = IDFCalculatorFactory.IDFCalculatorGenerator(Parameters);
                    _calc.StormDurationMinutes = double.IsNaN(TimeOfConcentration) ? 0 : TimeOfConcentration;
                    _calc.CatchmentArea = CatchmentAreakm2;
                }
                // With no parameters assigned there is nothing to compute, so NaN is returned.
                if (_calc == null)
                    return double.NaN;

                if (_rainfallIntensity == null)
                {
                    // A failed analysis is not cached, so the next read runs Analyze again on the
                    // same calculator.
                    if (!_calc.Analyze())
                        return double.NaN;
                    _rainfallIntensity = _calc.EffectiveRainfallIntensity;
                }
                return _rainfallIntensity.Value;
            }
        }

        /// <summary>
        /// Public storm calculator output if available
        /// </summary>
        public IIDFOutput Output => _calc?.Output;

        #region IMESSerializable members

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Only the user flag and user value are written. The computed intensity is not written
            // and is recomputed after loading.
            writer.Write(IsUserDefined);
            writer.Write(UserValue);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The read order must match the write order in Serialize: the boolean first, then the
            // double.
            IsUserDefined = reader.ReadBoolean();
            UserValue = reader.ReadDouble();
        }
        #endregion IMESSerializable members
    }
}
