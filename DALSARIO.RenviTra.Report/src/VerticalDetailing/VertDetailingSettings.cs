/*
 * Immutable scale, interval, colour and datum settings for vertical detailing, all set once
 * through the constructor.
 */
using System;
using System.Drawing;
using System.Linq;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class VertDetailingSettings : IVertDetailingSettings
    {
        private readonly bool _autoDatum;
        private readonly double _fixedDatum;
        private readonly int _decimals;

        public VertDetailingSettings(bool autoDatum, double fixedDatum, double horzScale, double vertScale, int decimals, Color bgColor, double breakInterval, double xInterval, double yInterval)
        {
            _autoDatum = autoDatum;
            _fixedDatum = fixedDatum;
            HorizontalScale = horzScale;
            VerticalScale = vertScale;
            _decimals = decimals;
            BackgroundColor = bgColor;
            BreakInterval = breakInterval;
            XInterval = xInterval;
            YInterval = yInterval;
        }


        /// <summary>
        /// With auto datum on, takes the lowest of all vertical point elevations and non-NaN ground
        /// levels, rounds it down and subtracts 5. A minimum of 103.7 therefore gives 98, and with
        /// nothing to measure the result is 0. Otherwise the fixed datum is returned unchanged.
        /// </summary>
        public double GetDatum(IRoadString road)
        {
            if (_autoDatum)
            {
                var elevs = road.VertPoints.Select(p => p.Elevation)
                    .Concat(road.GetGroundLevels().Where(d => !Double.IsNaN(d)));

                if (!elevs.Any())
                    return 0;

                return Math.Floor(elevs.Min()) - 5;
            }
            return _fixedDatum;
        }

        public double HorizontalScale { get; }
        public double VerticalScale { get; }
        /// <summary>
        /// A standard .NET numeric format string, for example "N2" for two decimals.
        /// </summary>
        public string Decimals => "N" + _decimals;

        public Color BackgroundColor { get; }

        public double BreakInterval { get; }

        public double XInterval { get; }
        public double YInterval { get; }
    }
}
