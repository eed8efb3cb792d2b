/*
 * Presents one vertical curve as a property-grid object and holds both the project and the curve
 * through weak references, so the facade keeps neither alive. Most properties read straight
 * through CvWeakRef. The display-only ones format the grades, the middle ordinate and the PVC and
 * PVT chainages as strings. K and VCL are the editable values: each is written to the curve even
 * when below the recommended minimum, after a warning, and then analysis results and intermediate
 * data are cleared and an undo point is recorded. A VCL validator is registered with the
 * validation base class at construction.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.BrivoVik.Validation;
using DALSARIO.Utilities;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DALSARIO.BrivoVik
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class VertCurveFacade : ValidatingObject, IVertCurve, INamedEntity
    {

        #region Constructors

        public VertCurveFacade(Project proj, VertCurve cv)
        {
            projRef = new WeakReference(proj);
            vcRef = new WeakReference(cv);
            // This is the only validator the facade registers.
            AddValidator(new VertCurveVCLValidator());
        }

        #endregion
        #region Public Properties

        [Browsable(false)]
        public VertCurve CvWeakRef
        {
            // Returns null once the curve is collected. Every property below dereferences this
            // result, so all of them need the curve to still be alive.
            get
            {
                if (vcRef != null && vcRef.IsAlive)
                {
                    return vcRef.Target as VertCurve;
                }
                return null;
            }
        }

        [Browsable(false)]
        public override Project ProjWeakRef
        {
            // As with the curve, null means the project was never supplied or has been collected.
            get
            {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                return null;
            }
        }

        //IVertCurve Members
        [DisplayName("Mark")]
        [Category("ID")]
        [Description("Unique identification of an IP point")]
        [PropertyOrder(1)]
        public string Mark { get { return CvWeakRef.Mark; } set { } }
        /// <summary>
        /// Grades are formatted with "N2": two decimals with group separators under the current
        /// culture.
        /// </summary>
        [DisplayName("Initial Grade")]
        [Category("Grades")]
        [Description("Initial grade")]
        [PropertyOrder(1)]
        public string InitialGradeT { get { return CvWeakRef.InitialGrade.ToString("N2"); } }
        [DisplayName("Final Grade")]
        [Category("Grades")]
        [Description("Final grade")]
        [PropertyOrder(2)]
        public string FinalGradeT { get { return CvWeakRef.FinalGrade.ToString("N2"); } }
        [DisplayName("Type Of Curve")]
        [Category("Grades")]
        [Description("Type of curve")]
        [PropertyOrder(3)]
        public RoadVertCurveType TypeOfCurve { get { return CvWeakRef.TypeOfCurve; } }


        [DisplayName("Min K")]
        [Category("VCL")]
        [Description("Min K")]
        [PropertyOrder(1)]
        public int MinK { get { return CvWeakRef.MinK; } }

        [DisplayName("Vertical Curve Minimum Length")]
        [Category("VCL")]
        [Description("Minimum length of vertical curve")]
        [PropertyOrder(2)]
        public double VerticalCurveMinLength { get { return CvWeakRef.VerticalCurveMinLength; } }

        [DisplayName("PVC")]
        [Category("Grades")]
        [Description("")]
        [PropertyOrder(6)]
        public string PVC
        {
            get
            {
                // A new formatter is built from the project's parameters on each read. The curve's
                // VPC station is first converted with the current road string's GetOffsetChainage
                // and then formatted for the vertical view; PVT below does the same with VPT.
                ChainageFormatter formatter = new ChainageFormatter(ProjWeakRef.Parameter);
                return formatter.FormatForVertical(ProjWeakRef.CurrentRoadString.GetOffsetChainage(CvWeakRef.VPC));
            }
        }
        [DisplayName("PVT")]
        [Category("Grades")]
        [Description("")]
        [PropertyOrder(7)]
        public string PVT
        {
            get
            {
                ChainageFormatter formatter = new ChainageFormatter(ProjWeakRef.Parameter);
                return formatter.FormatForVertical(ProjWeakRef.CurrentRoadString.GetOffsetChainage(CvWeakRef.VPT));
            }
        }

        [DisplayName("K")]
        [Category("VCL")]
        [Description("K value")]
        [PropertyOrder(10)]
        public double K
        {
            get
            {
                return CvWeakRef.K;
            }
            set
            {
                // The minimum is only advisory: after the warning the value is still stored and no
                // exception is thrown. With MinK 30, entering 25 warns and then keeps 25.
                if (value < CvWeakRef.MinK)
                {
                    MessageBox.Show(string.Format("New K value, {0} is smaller than the recommended minimum K value, {1}.", value, CvWeakRef.MinK), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                CvWeakRef.K = value;
                ProjWeakRef.ResetAnalysisResult();
                ProjWeakRef.CurrentRoadString.ResetIntermediateData(false, false);
                ProjWeakRef.SetUndoPoint("Changed K", true);
            }
        }
        [DisplayName("VCL")]
        [Category("VCL")]
        [Description("Vertical Curve Length")]
        [PropertyOrder(20)]
        public double VCL
        {
            get
            {
                return CvWeakRef.VCL;
            }
            set
            {
                // As with K, a length under VerticalCurveMinLength only warns and is still stored.
                if (value < CvWeakRef.VerticalCurveMinLength)
                {
                    MessageBox.Show(string.Format("New VCL value, {0} will result in a K value which is smaller than the recommended minimum K value, {1}.", value, CvWeakRef.MinK), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                CvWeakRef.VCL = value;
                ProjWeakRef.ResetAnalysisResult();
                ProjWeakRef.CurrentRoadString.ResetIntermediateData(false, false);
                ProjWeakRef.SetUndoPoint("Changed VCL", true);
            }
        }

        /// <summary>
        /// Shows MidOrdinate with three decimals and a metre suffix, so 0.1234 reads "0.123m".
        /// </summary>
        [DisplayName("Mid. Ordinate")]
        [Category("Grades")]
        [Description("Middle ordinate")]
        [PropertyOrder(10)]
        public string MO { get { return MidOrdinate.ToString("N3") + "m"; } }

        #endregion
        #region IVertCurve Members 

        /// <summary>
        /// The PVI setters throw NotSupportedException, so the points cannot be changed through
        /// this facade. The Mark and DesignSpeed setters instead accept the value and discard it.
        /// </summary>
        [Browsable(false)]
        public VerticalPoint PVI1 { get { return CvWeakRef.PVI1; } set { throw new NotSupportedException(); } }
        [Browsable(false)]
        public VerticalPoint PVI2 { get { return CvWeakRef.PVI2; } set { throw new NotSupportedException(); } }
        [Browsable(false)]
        public VerticalPoint PVI3 { get { return CvWeakRef.PVI3; } set { throw new NotSupportedException(); } }
        [Browsable(false)]
        public double InitialGrade { get { return CvWeakRef.InitialGrade; } }
        [Browsable(false)]
        public double FinalGrade { get { return CvWeakRef.FinalGrade; } }
        [Browsable(false)]
        public double MidOrdinate { get { return CvWeakRef.MidOrdinate; } }
        [Browsable(false)]
        public double VPC { get { return CvWeakRef.VPC; } }
        [Browsable(false)]
        public double VPT { get { return CvWeakRef.VPT; } }
        [Browsable(false)]
        public int DesignSpeed { get { return CvWeakRef.DesignSpeed; } set { } }
        #endregion

        #region Private Fields
        // Weak reference to parent project.
        WeakReference projRef;

        /// <summary>
        /// Weak reference to the wrapped vertical curve, read only through CvWeakRef.
        /// </summary>
        WeakReference vcRef;
        #endregion
    }
}
