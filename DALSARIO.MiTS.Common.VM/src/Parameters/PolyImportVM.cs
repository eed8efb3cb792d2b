/*
 * Edits the polygon import tolerances, shown in metres while Polygon2DImport stores them in a unit
 * 1000 times smaller. Load divides both values by 1000 and Save multiplies them back, and
 * SetToDefaults loads a freshly constructed import object.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class PolyImportVM : PropertiesParameters
    {
        public override void SetToDefaults() => Load(new Polygon2DImport());

        public void Load(Polygon2DImport data)
        {
            // Example: a stored snapping distance of 5 shows as 0.005 m, and entering 0.01 m saves
            // 10.
            this.SnappingDistance = data.SnappingDistance / 1000.0;
            this.CircleRadiusTol = data.CircleRadTol / 1000.0;
        }

        public void Save(Polygon2DImport data)
        {
            // Both tolerances use the same factor, so they must share one stored unit for the
            // metre labels to hold.
            data.SnappingDistance = this.SnappingDistance * 1000.0;
            data.CircleRadTol = this.CircleRadiusTol * 1000.0;
        }

        [System.ComponentModel.DisplayName("Polygon rounding (m)")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("Tolerance")]
        [System.ComponentModel.Description("Each points on polygon will be rounded according to this precision")]
        public double SnappingDistance
        {
            get => Get<double>("SnappingDistance");
            set => Set<double>(value, "SnappingDistance");
        }

        [System.ComponentModel.DisplayName("Circle radius (m)")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("Tolerance")]
        [System.ComponentModel.Description("Circle with radius below this tolerance will not be imported")]
        public double CircleRadiusTol
        {
            get => Get<double>("CircleRadiusTol");
            set => Set<double>(value, "CircleRadiusTol");
        }
    }
}
