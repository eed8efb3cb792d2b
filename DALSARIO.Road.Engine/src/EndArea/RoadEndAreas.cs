/*
 * Builds an end-area definition for a road from a run of cross sections, making one segment for
 * each neighbouring pair in enumeration order, and disposes those sections on request.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Engine.CrossSections;
using DALSARIO.Road.Engine.EntityEngines;

namespace DALSARIO.Road.Engine.EndArea
{
    public class RoadEndAreas
    {
        private IEnumerable<CrossSection> CutSections { get; }
        private RoadStringEngine RoadString { get; }
        private double Interval { get; }

        public RoadEndAreas(RoadStringEngine roadString, IEnumerable<CrossSection> cutSections, double interval)
        {
            RoadString = roadString;
            CutSections = cutSections;
            Interval = interval;
        }

        public void Dispose()
        {
            foreach (var xs in CutSections)
            {
                xs.Dispose();
            }
        }

        /// <summary>
        /// Rebuilt on every read, enumerating CutSections again each time.
        /// </summary>
        public IEndAreaDefinition Definition
        {
            get
            {
                var roadCutArea = new RoadEndAreaDefinition(RoadString.Road)
                {
                    Mark = RoadString.Mark,
                    IncludeCurveCorrection = false,
                    Interval = Interval,
                };
                // With fewer than two sections the definition has no segments.
                if (!CutSections.Any()) return roadCutArea;
                var previous = CutSections.First();
                foreach (var xs in CutSections.Skip(1))
                {
                    // The segment length is the chainage difference times 1000, the same factor
                    // applied to the lines, so chainages 100 and 120 give 20000.
                    var chainageLen = (xs.Chainage - previous.Chainage) * 1000;
                    // Scaling by 1000 matches InputBasedEndAreaMethod's SCALE, whose scaled
                    // cross-section lines are the keys it looks cut lines up by.
                    LineD RescaleLine(LineD l) => new LineD(l.StartPoint * 1000, l.EndPoint * 1000);
                    var csa = new EndAreaSegment(
                        new CutLineDefintion(RescaleLine(previous.Line), previous.Mark),
                        new CutLineDefintion(RescaleLine(xs.Line), xs.Mark), chainageLen);
                    roadCutArea.Segments.Add(csa);
                    previous = xs;
                }
                return roadCutArea;
            }
        }
    }
}
