/*
 * Entry point for road drain placement. It builds drain groups from the roads and junctions, turns
 * each group into drain lines, and asks each line for drain definitions using the input limits'
 * minimum node spacing and maximum length. Results are yielded lazily, so the grouping runs again
 * on every enumeration.
 */
using System.Collections.Generic;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Road.Engine.EntityEngines;
using DALSARIO.Road.Engine.EntityEngines.Junctions;

namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public class RoadDrains
    {
        private readonly IEnumerable<RoadStringEngine> _roads;
        private readonly IEnumerable<JunctionTEngine> _junctions;
        private readonly InputLimit _param;

        #region Constructors

        public RoadDrains(IEnumerable<RoadStringEngine> roads, IEnumerable<JunctionTEngine> junctions,
            InputLimit param)
        {
            _roads = roads;
            _junctions = junctions;
            _param = param;
        }

        #endregion

        #region Public Methods

        public IEnumerable<DrainDefinition> CalculateDrains()
        {
            var groups = new RoadDrainGroups(_roads, _junctions);

            groups.Compute();

            foreach (var part in groups.Groups)
                foreach (var line in part.GetDrainLines())
                foreach (var pt in line.GetDrains(_param.MinNodeSpacing, _param.MaxLength))
                    yield return pt;
        }

        #endregion
    }
}
