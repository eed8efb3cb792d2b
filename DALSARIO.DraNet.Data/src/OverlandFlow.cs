/*
 * Holds the parameters for overland flow time and computes that time when the user has not entered
 * it. Each of time, length and slope has a custom flag. When a flag is set, the stored value is
 * used. Otherwise the time comes from OverlandFTC, the length from the flow line, and the slope
 * from DefaultSlope. DefaultSlope is refreshed from the attached slope provider whenever the
 * provider or the line changes, or when the provider raises DataChanged. Serialization stores the
 * raw stored values, not the computed ones.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.PondCAD.Engine.IDF;
using System;

namespace DALSARIO.DraNet.Data
{
    /// <summary>
    /// Overland flow calculation parameters
    /// </summary>
    public class OverlandFlow : CachingObservableObject, IMESSerializable
    {
        /// <summary>
        /// Flow time calculated or given by user in minutes
        /// </summary>
        public bool CustomTime
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Flow time calculated or given by user in minutes
        /// </summary>
        [Delegator(nameof(CustomTime))]
        [Delegator(nameof(Coefficient))]
        [Delegator(nameof(Length))]
        [Delegator(nameof(Slope))]
        public double Time
        {
            get
            {
                // The computed time is cached. The Delegator attributes name the properties it
                // depends on.
                return GetCached<double>(() =>
                {
                    if (CustomTime)
                    {
                        return Get<double>();
                    }

                    // A NaN slope, such as the one set when no slope provider is attached, gives a
                    // time of 0 rather than calling the calculator.
                    if (double.IsNaN(Slope))
                    {
                        return 0;
                    }

                    ITimeFlowCalc flowCalc = new OverlandFTC
                    {
                        n = Coefficient,
                        L = Length,
                        S = Slope
                    };
                    try
                    {
                        flowCalc.Calculate();
                        // A NaN result, or any exception from the calculation, gives 0.
                        return double.IsNaN(flowCalc.Value) ? 0 : flowCalc.Value;
                    }
                    catch (OverflowException)
                    {
                    }
                    catch (Exception)
                    {
                    }

                    return 0;
                });
            }
            set { Set(value); }
        }

        /// <summary>
        /// Manning's roughness coefficient
        /// </summary>
        public double Coefficient
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Flow area line
        /// </summary>
        public LineD Line
        {
            get { return Get<LineD>(); }
            set
            {
                // The default slope is taken along the line, so it is refreshed whenever the line
                // changes.
                Set(value);
                UpdateDefaultSlope();
            }
        }

        /// <summary>
        /// Catchment length given by user in m
        /// </summary>
        public bool CustomLength
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Catchment length in m
        /// </summary>
        [Delegator(nameof(CustomLength))]
        [Delegator(nameof(Line))]
        public double Length
        {
            // Unless the length is custom, the line length is divided by 1000, so a line of 25000
            // gives 25.
            get { return CustomLength ? Get<double>() : Line.Length / 1000; }
            set { Set(value); }
        }

        private ISlopeProvider _slopeProvider;

        public ISlopeProvider SlopeProvider
        {
            get { return _slopeProvider; }
            set
            {
                // Detaches from the old provider before replacing it, so that its change events no
                // longer update this object.
                if (_slopeProvider != null)
                {
                    _slopeProvider.DataChanged -= OnSlopeChanged;
                }

                _slopeProvider = value;
                UpdateDefaultSlope();

                if (_slopeProvider != null)
                {
                    _slopeProvider.DataChanged += OnSlopeChanged;
                }
            }
        }

        private void OnSlopeChanged(object sender, EventArgs e)
        {
            // A custom slope ignores DefaultSlope, so there is no need to refresh it.
            if (!CustomSlope)
            {
                UpdateDefaultSlope();
            }
        }

        private void UpdateDefaultSlope()
        {
            // When a provider is attached but not available, the previous DefaultSlope is kept.
            if (_slopeProvider != null && !_slopeProvider.IsAvailable)
            {
                return;
            }

            if (_slopeProvider == null)
            {
                DefaultSlope = double.NaN;
            }
            else
            {
                DefaultSlope = _slopeProvider.GetSlope(Line);
            }
        }

        /// <summary>
        /// Slope taken from the slope provider in m/m
        /// </summary>
        public double DefaultSlope
        {
            get { return Get<double>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Slope for time calculation given by user in m/m
        /// </summary>
        public bool CustomSlope
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Slope for time calculation given by user in m/m
        /// </summary>
        [Delegator(nameof(CustomSlope))]
        [Delegator(nameof(DefaultSlope))]
        public double Slope
        {
            get { return CustomSlope ? Get<double>() : DefaultSlope; }
            set { Set(value); }
        }

        /// <summary>
        /// One shared instance. Setting Slope to -1 stores -1 as the custom slope value, but Slope
        /// returns it only if CustomSlope is true.
        /// </summary>
        public static readonly OverlandFlow Empty = new OverlandFlow
        {
            Slope = -1
        };

        #region IMESSerializable Members

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // Reads the stored values by name rather than through the getters, so computed time,
            // length and slope are not saved as if the user had entered them.
            writer.Write(Get<double>(nameof(Time)));
            writer.Write(Coefficient);
            writer.Write(Get<double>(nameof(Length)));
            writer.Write(Get<double>(nameof(Slope)));
            LegacySerialization.Write(writer, Line);
            writer.Write(CustomTime);
            writer.Write(CustomLength);
            writer.Write(CustomSlope);
            writer.Write(DefaultSlope);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Time = reader.ReadDouble();
            Coefficient = reader.ReadDouble();
            Length = reader.ReadDouble();
            Slope = reader.ReadDouble();

            if (version == 1)
            {
                // Version 1 files hold only the four values, so all of them are marked custom and
                // used exactly as read.
                CustomTime = CustomSlope = CustomLength = true;
                return;
            }

            Line = LegacySerialization.Read<LineD>(reader);
            CustomTime = reader.ReadBoolean();
            CustomLength = reader.ReadBoolean();
            CustomSlope = reader.ReadBoolean();

            // Version 2 files have no stored DefaultSlope, so it keeps whatever the Line setter's
            // refresh produced.
            if (version == 2)
            {
                return;
            }

            DefaultSlope = reader.ReadDouble();
        }

        #endregion
    }
}
