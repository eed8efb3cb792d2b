/*
 * Pairs a volume unit with a time unit for water demand and converts values between such pairs or
 * between single units. Each unit maps to a factor, litres per unit for volume and seconds per
 * unit for time, and the conversions are ratios of these factors. The pair is observable and
 * stored as two enums in the order volume, then time.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.WaterDemand;
using System;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class WaterDemandUnits : ObservableObject, IMESSerializable
    {
        public WaterDemandUnits()
            : this(WaterVolume.Litre, WaterDemandTimeUnit.Second) { }

        public WaterDemandUnits(WaterVolume volume, WaterDemandTimeUnit time)
        {
            Volume = volume;
            Time = time;
        }

        /// <summary>
        /// A new instance is returned on each access, with the same values the parameterless
        /// constructor gives.
        /// </summary>
        public static WaterDemandUnits SIUnits
            => new WaterDemandUnits
            {
                Volume = WaterVolume.Litre,
                Time = WaterDemandTimeUnit.Second
            };

        public WaterDemandTimeUnit Time
        {
            get => Get<WaterDemandTimeUnit>();
            set => Set(value);
        }

        public WaterVolume Volume
        {
            get => Get<WaterVolume>();
            set => Set(value);
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Volume);
            writer.Write(Time);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Volume = reader.ReadEnum<WaterVolume>();
            Time = reader.ReadEnum<WaterDemandTimeUnit>();
        }

        /// <summary>
        /// Rates are litres per unit and seconds per unit. For example, 1 L/s to US gal/min gives 1
        /// * (1/3.78541) / (1/60) ≈ 15.85.
        /// </summary>
        public static double Convert(double value, WaterDemandUnits from, WaterDemandUnits to)
        {
            var volFrom = GetConversionRate(from.Volume);
            var volTo = GetConversionRate(to.Volume);
            var timeFrom = GetConversionRate(from.Time);
            var timeTo = GetConversionRate(to.Time);

            // Example: 1 L/s to L/min gives 1 * (1/1) / (1/60) = 60.
            return value * (volFrom / volTo) / (timeFrom / timeTo);
        }

        /// <summary>
        /// Traced: 1 with from Litre and to USGallon gives 1 / 1 * 3.78541 = 3.78541.
        /// </summary>
        public static double Convert(double value, WaterVolume from, WaterVolume to)
        {
            return value / GetConversionRate(from) * GetConversionRate(to);
        }
        /// <summary>
        /// Example: 120 with from Minute and to Second gives 120 / 60 * 1 = 2, which is the same
        /// rate expressed per second.
        /// </summary>
        public static double Convert(double value, WaterDemandTimeUnit from, WaterDemandTimeUnit to)
        {
            return value / GetConversionRate(from) * GetConversionRate(to);
        }

        /// <summary>
        /// An enum value with no case here throws ArgumentException, and so does the time overload
        /// below, so every Convert overload throws for such units.
        /// </summary>
        private static double GetConversionRate(WaterVolume unit)
        {
            switch (unit)
            {
                case WaterVolume.Litre:
                    return 1;
                case WaterVolume.ImperialGallon:
                    return 4.54609;
                case WaterVolume.USGallon:
                    return 3.78541;
                default:
                    throw new ArgumentException();
            }
        }

        private static double GetConversionRate(WaterDemandTimeUnit unit)
        {
            switch (unit)
            {
                case WaterDemandTimeUnit.Second:
                    return 1;
                case WaterDemandTimeUnit.Minute:
                    return 60;
                case WaterDemandTimeUnit.Hour:
                    return 3600;
                case WaterDemandTimeUnit.Day:
                    return 86400;
                default:
                    throw new ArgumentException();
            }
        }
    }
}
