/*
 * Presents one cross section to the property grid. It translates between the absolute chainage
 * stored on the CrossSectionUser and the offset chainage that the user sees through the current
 * road string. Both the project and the cross section are held weakly and are read back through
 * ProjWeakRef and ClWeakRef on every access. The constructor registers a chainage validator whose
 * message carries the valid range. The Chainage setter runs that validator before anything is
 * written, and each accepted edit of chainage or length records an undo point.
 */
using System;
using System.ComponentModel;
using DALSARIO.Utilities;
using DALSARIO.RenviTra.Engine;
using DALSARIO.BrivoVik.Validation;
using DALSARIO.Geometry;
using System.Windows.Forms;
using System.Collections.ObjectModel;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// This class wraps the CrossSection and is used as a property-interface between UI and object definition.
    /// </summary>
    /// <remarks>This class enables the PropertyGrid to display property of CrossSection with nice descriptions.</remarks>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class CrossSectionFacade : ValidatingObject, ICrossSection
    {
        private WeakReference projRef;
        /// <summary>
        /// Weak link to the wrapped cross section; ClWeakRef returns null once it has been
        /// collected.
        /// </summary>
        private WeakReference clRef;

        [Browsable(false)]
        public CrossSectionUser ClWeakRef
        {
            get
            {
                if (clRef != null && clRef.IsAlive)
                {
                    return clRef.Target as CrossSectionUser;
                }
                else
                    return null;
            }
        }

        [Browsable(false)]
        public override Project ProjWeakRef
        {
            get
            {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        /// <param name="pt">Reference to the actual object</param>
        public CrossSectionFacade(Project proj, CrossSectionUser pt)
        {
            projRef = new WeakReference(proj);
            clRef = new WeakReference(pt);

            // The range ends are the offset chainages of the road string's start (absolute 0) and
            // of its full length. For example, if those map to 100 and 350, the message reads
            // "Chainage must be between 100.000m and 350.000m".
            double min = proj.CurrentRoadString.GetOffsetChainage(0);
            double max = proj.CurrentRoadString.GetOffsetChainage(proj.CurrentRoadString.GetLength());
            AddValidator(new InvalidChainageValidator("Chainage must be between " + min.ToString("0.000m") + " and " + max.ToString("0.000m")));

        }
       
        [Category("\tID")]
        [DisplayName("Mark")]
        [PropertyOrder(1)]
        [Description("Unique identification of cross section")]
        public string Mark
        {
            get
            {
                // The mark is derived from the current road string and the project's chainage
                // format each time it is read, which is why there is no setter.
                return ClWeakRef.GetMark(ProjWeakRef.CurrentRoadString,
                                         new ChainageFormatter(ProjWeakRef.Parameter));
            }
        }
        [Category("\tLocation")]
        [DisplayName("Chainage")]
        [PropertyOrder(2)]
        [Description("The location where the cross section is located")]
        public double Chainage
        {
            get
            {
                // The value shown is the offset form of the stored absolute chainage.
                return ProjWeakRef.CurrentRoadString.GetOffsetChainage(ClWeakRef.Chainage);
            }
            set
            {
                // Validation runs against the offset value the user typed. On failure, only the
                // first broken validator's message is shown and the stored chainage is left as it
                // was.
                ReadOnlyCollection<IValidator> broken = GetBrokenValidation("Chainage", value);
                if (broken.Count > 0)
                {
                    MessageBox.Show(broken[0].Description, "Invalid Chainage Value");
                    return;
                }
                // The stored absolute chainage is converted to its offset form before it is
                // compared against the typed offset value.
                if (ProjWeakRef.CurrentRoadString.GetOffsetChainage(ClWeakRef.Chainage) != value)
                {
                    // The value is converted back to absolute before storing, the inverse of the
                    // getter's conversion.
                    ClWeakRef.Chainage = ProjWeakRef.CurrentRoadString.GetAbsoluteChainage(value);
                    ProjWeakRef.SetUndoPoint("Chainage changed", false);
                }
            }
        }
        [Category("Definition")]
        [DisplayName("LHS Length")]
        [PropertyOrder(10)]
        [Description("The length of the cross section line on the left hand side")]
        public double LeftLength
        {
            get
            {
                return ClWeakRef.LeftLength;
            }
            set
            {
                // Only a real change writes the length and records an undo point, so re-entering
                // the same value leaves the undo history alone.
                if (ClWeakRef.LeftLength != value)
                {
                    ClWeakRef.LeftLength = value;
                    ProjWeakRef.SetUndoPoint("LeftLength changed", false);
                }
            }
        }
        [Category("Definition")]
        [DisplayName("RHS Length")]
        [PropertyOrder(20)]
        [Description("The length of the cross section line on the right hand side")]
        public double RightLength
        {
            get
            {
                return ClWeakRef.RightLength;
            }
            set
            {
                // Same rule as LeftLength: an equal value produces no write and no undo point.
                if (ClWeakRef.RightLength != value)
                {
                    ClWeakRef.RightLength = value;
                    ProjWeakRef.SetUndoPoint("RightLength changed", false);
                }
            }
        }
    }
}
