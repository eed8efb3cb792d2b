/*
 * Converts straight alignment lines both ways between the new model and the legacy engine. Going
 * forward, each line is built once and cached by line object, so asking again returns the same
 * engine line. Going back, values are written into a line that already exists. Both directions
 * pass endpoints through the shared point converter, so lines that meet at one point end up
 * holding the same point object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.Road.Data.Entities.Horizontal;

namespace DALSARIO.Road.Data.Compatibility
{
    public class HorzLineConverter
    {
        private Dictionary<HorizontalLine, ConstructionLine> _cache = new Dictionary<HorizontalLine, ConstructionLine>();
        private readonly HorzPointConverter _pointConverter;

        public HorzLineConverter(HorzPointConverter pointConverter)
        {
            _pointConverter = pointConverter;
        }

        public ConstructionLine Convert(HorizontalLine line)
        {
            if (!_cache.ContainsKey(line))
            {
                // Built with the line's standards, which cap the copied design speed (none gives a
                // cap of 0); the caller is expected to place it.
                ConstructionLine result = new ConstructionLine(line.RoadStandardValues.DesignParam?.GetStandards());
                result.CrossfallRateLeft = line.Crossfall.Left;
                result.CrossfallRateRight = line.Crossfall.Right;
                result.FirstPoint = _pointConverter.Convert(line.FromPoint);
                result.SecondPoint = _pointConverter.Convert(line.ToPoint);
                new RoadStandardsConverter().Convert(line.RoadStandardValues, result);
                result.UserDesignSpeed = line.DesignSpeed;
                _cache.Add(line, result);
            }

            return _cache[line];
        }

        /// <summary>
        /// Endpoints come from the point converter's mark-keyed cache, so a point already converted
        /// under the same mark is reused rather than built again. In RoadStringConverter these are
        /// the very points added to the alignment before the lines are converted.
        /// </summary>
        public void Convert(ConstructionLine old, HorizontalLine target)
        {
            target.Crossfall.Left = old.CrossfallRateLeft;
            target.Crossfall.Right = old.CrossfallRateRight;
            target.FromPoint = _pointConverter.Convert(old.FirstPoint);
            target.ToPoint = _pointConverter.Convert(old.SecondPoint);
            new RoadStandardsConverter().Convert(old, target.RoadStandardValues);
            target.DesignSpeed = old.UserDesignSpeed;
        }
    }
}
