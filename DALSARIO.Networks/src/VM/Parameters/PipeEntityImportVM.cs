/*
 * Presents the edge-entity import options as property-grid rows and converts them to and from
 * PipeEntityImportParameters. The snapping distance is divided by 1000 when loaded and multiplied
 * by 1000 when saved, and each yes/no option is converted between bool and Confirmation.
 * SetToDefaults loads a freshly constructed parameters object, so the defaults are whatever that
 * constructor sets.
 */
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.Parameters;
using DALSARIO.Utilities;

namespace DALSARIO.Networks.VM.Parameters
{
    using System.ComponentModel;

    public class PipeEntityImportVM : PropertiesParameters
    {
        public override void SetToDefaults()
        {
            Load(new PipeEntityImportParameters());
        }

        public void Load(PipeEntityImportParameters data)
        {
            // The stored value is divided by 1000 for display under a label in metres; a stored 50
            // shows as 0.05, and Save multiplies it back to 50.
            SnappingDistance = data.SnappingDistance / 1000;
            TreatPolyLineAsSingleEntity = data.TreatPolyLineAsSingleEntity.ToYesNo();
            ImportZLevel = data.ImportZLevel.ToYesNo();
            ILIterate = data.ILIterate.ToYesNo();
            ReorientEdge = data.ReorientEdge.ToYesNo();
        }

        /// <summary>
        /// Writes into the object passed in, so the caller keeps ownership of the parameters
        /// instance; each field set by Load is written back.
        /// </summary>
        public void Save(PipeEntityImportParameters data)
        {
            data.SnappingDistance = SnappingDistance * 1000;
            data.TreatPolyLineAsSingleEntity = TreatPolyLineAsSingleEntity.ToBoolean();
            data.ImportZLevel = ImportZLevel.ToBoolean();
            data.ILIterate = ILIterate.ToBoolean();
            data.ReorientEdge = ReorientEdge.ToBoolean();
        }

        /// <summary>
        /// Only this row sits in the Tolerance category; the four yes/no rows share the Options
        /// category.
        /// </summary>
        [DisplayName("Entity rounding (m)"), PropertyOrder(1), Category("Tolerance"), Description("Lines that are less than this value will be grouped as one line")]
        public double SnappingDistance
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        [DisplayName("Treat Polyline As one entity"), PropertyOrder(1), Category("Options"), Description("If Yes, a pipe can have turning point without node. If no, all the points on the polyline will indicate the start of a new pipe")]
        public Confirmation TreatPolyLineAsSingleEntity
        {
            get { return Get<Confirmation>(); }
            set { Set(value); }
        }

        [DisplayName("Import Z Levels"), PropertyOrder(1), Category("Options"), Description("If Yes, then the edge will have z levels according to the values in ACAD polylines")]
        public Confirmation ImportZLevel
        {
            get { return Get<Confirmation>(); }
            set { Set(value); }
        }

        [DisplayName("Iterate IL"), PropertyOrder(1), Category("Options"), Description("This determines the Iterate IL parameter of the imported edge")]
        public Confirmation ILIterate
        {
            get { return Get<Confirmation>(); }
            set { Set(value); }
        }

        [DisplayName("Edge direction follow IL"), PropertyOrder(1), Category("Options"), Description("Yes if Edge direction follow IL, no if Edge direction follow value specified in ACAD")]
        public Confirmation ReorientEdge
        {
            get { return Get<Confirmation>(); }
            set { Set(value); }
        }
    }
}
