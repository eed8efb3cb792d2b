using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Volume;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Compatibility
{
    using GridSystem = DALSARIO.EW3D.Data.Volume.GridSystem;
    using EWData = DALSARIO.EW3D.Data;
    //re-wrong the exisiting grid information into new grid design
    public class GridConverter
    {
        /// <summary>
        /// Builds the new grid from the old one, keeping area elements in the same order so marks
        /// can be copied by index afterwards.
        /// </summary>
        public GridSystem Convert(EWData.GridSystem grid, IEnumerable<EWData.SurveyorPoint> surveyorPoints)
        {
            var converter = new SurveyPointConverter();
            GridSystem newGrid = new GridSystem(grid.Angle, grid.Interval, 0,0, grid.Bound.Select(p => new Entities.SurveyPoint(p.X, p.Y, 0)));

            foreach (var element in grid.AreaElements)
            {
                var ratio = (decimal)(element.Bound[0].Distance(element.Bound[1]) / grid.Interval);
                //enumerate all possible ratio
                decimal gridInterval = decimal.One;
                // Halves from 1 until the edge-to-interval ratio matches within 0.1%, e.g. ratio
                // 0.25 stops after two halvings. A ratio that is not a power-of-two fraction never
                // matches and stops at the first halving that is not above the ratio.
                while (ratio < gridInterval && Math.Abs(ratio - gridInterval) >= gridInterval * 0.001m)
                {
                    gridInterval /= 2;
                }
                newGrid.AddAreaElement(element.Bound.Centroid, gridInterval);
            }

            // Relies on AddAreaElement appending, so index i in the new grid is the element
            // converted from old index i.
            for (int i = 0; i < grid.AreaElements.Count; i++)
            {
                newGrid.AreaElements[i].Mark = grid.AreaElements[i].Mark;
            }

            return newGrid;
        }
    }
}
