/*
 * Wraps project domain objects (a construction line, an elevation line, a vertical point and an IP
 * point) so a property grid can show and edit them through PropertiesDeluxeTypeConverter and the
 * Category, DisplayName and PropertyOrder attributes. Each facade holds weak references to the
 * owning Project and to the wrapped object, so a facade alone does not keep either alive. Getters
 * read through these references, and setters write the new value back. Setters for design inputs
 * then reset the analysis result, reset the current road string's intermediate data and record an
 * undo point, in that order. Point moves are handed to the project's RelocateVtPoint or
 * RelocateHzPoint instead, and Mark and Chainage edits are first checked against the validators
 * registered in the constructors.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DALSARIO.Geometry;
using DALSARIO.Framework;
using DALSARIO.Framework.Interface;
using DALSARIO.Library.Mvvm;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Road;
using DALSARIO.RenviTra.Engine;
using DALSARIO.BrivoVik.Validation;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// Data structure for a design project created in RenviTra.
    /// Each design project can only have one road string.
    /// </summary>
    public partial class Project : ObservableObject, IProject, IMESCopy<Project>, IMESSerialize
    {
    }

    /// <summary>
    /// Presents one construction line to the grid: its endpoints read-only, then its design
    /// standards, design speed and crossfall rates, which can be edited and are written straight to
    /// the line.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class ConstructionLineFacade : ValidatingObject, IEditableRoadSpecs
    {
        /// <summary>
        /// The weak references are set once in the constructor. After the project or line has been
        /// collected, ProjWeakRef and ClWeakRef return null.
        /// </summary>
        private WeakReference projRef;
        private WeakReference clRef;

        #region Weak References

        /// <summary>
        /// Gets a weak reference of the construction line.
        /// </summary>
        [Browsable(false)]
        public ConstructionLine ClWeakRef
        {
            get
            {
                // Returns null when the target has been collected. Most members below dereference
                // the result directly, so they rely on the line still being alive while the grid
                // reads them.
                if (clRef != null && clRef.IsAlive)
                {
                    // The 'as' cast also gives null if the stored target is not a
                    // ConstructionLine.
                    return (clRef.Target as ConstructionLine);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a weak reference of the containing project.
        /// </summary>
        [Browsable(false)]
        public override Project ProjWeakRef
        {
            get
            {
                // Overrides the base ValidatingObject member, so the base class reaches the
                // project through this same weak reference.
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                return null;
            }
        }
        #endregion
        #region Constructors

        public ConstructionLineFacade(Project proj, ConstructionLine cv)
        {
            // Only weak references are stored, so the facade does not extend the lifetime of the
            // project or the line it was built for.
            projRef = new WeakReference(proj);
            clRef = new WeakReference(cv);
            //// Validation 
            AddValidator(new Validation.DesignSpeedValidator("UserDesignSpeed"));
        }

        #endregion

        #region ID

        /// <summary>
        /// The leading tab characters sort before letters. Under an alphabetical category sort, the
        /// two-tab categories (ID, Standards) come before the one-tab point categories, and those
        /// come before plain names.
        /// </summary>
        [Category("\t\tID"),
        DisplayName("Mark"),
        PropertyOrder(1),
        Description("Unique identification of a line")]
        public string Mark
        {
            get { return ClWeakRef.Mark; }
        }
        #endregion

        #region First Point
        [Category("\tFirst Point"),
        DisplayName("ID"),
        PropertyOrder(1)]
        public string FirstPointID
        {
            get { return ClWeakRef.FirstPoint.Mark; }
        }

        [Category("\tFirst Point"),
        DisplayName("Location"),
        PropertyOrder(2)]
        public string FirstPointLocation
        {
            // Formats easting then northing to three decimals in the current culture. For example,
            // E = 1234.5 and N = 20 gives "[1234.500, 20.000]".
            get { return string.Format("[{0:F3}, {1:F3}]", ClWeakRef.FirstPoint.E, ClWeakRef.FirstPoint.N); }
        }
        #endregion

        #region Second Point
        [Category("\tSecond Point"),
        DisplayName("ID"),
        PropertyOrder(1)]
        public string SecondPointID
        {
            get { return ClWeakRef.SecondPoint.Mark; }
        }

        [Category("\tSecond Point"),
        DisplayName("Location"),
        PropertyOrder(2)]
        public string SecondPointLocation
        {
            get { return string.Format("[{0:F3}, {1:F3}]", ClWeakRef.SecondPoint.E, ClWeakRef.SecondPoint.N); }
        }

        #endregion

        #region Design Standards
        [Category("\t\tStandards"),
        DisplayName("Design Standard"),
        PropertyOrder(1),
        Description("The design standard of the road."),
        Editor(typeof(UIEditor.DesignStandardUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DesignStandards
        {
            get
            {
                // Builds a DesignType from this facade's four standards properties and renders it
                // as text. The flag passed to ToString is true only when the project's road design
                // standard is V1.
                return new RenviTra.Engine.Standards.DesignType()
                {
                    Category = this.Category,
                    DesignStandardID = this.DesignStandardID,
                    LocationType = this.LocationType,
                    TerrainType=this.TerrainType
                }.ToString(ProjWeakRef.Parameter.RoadDesign.DesignStandards == ParaRoad.StandardType.V1 ? true : false);
            }
            // Assignments from the grid are discarded. The four underlying standards can be
            // changed through their own setters or through ChangeStandards.
            set
            {
            }
        }

        [Browsable(false)]
        public TypeOfLocation LocationType
        {
            get { return ClWeakRef.LocationType; }
            set
            {
                // Only a real change does anything. It writes to the line, clears the project's
                // analysis result, resets the road string's intermediate data with both flags
                // true, and records a named undo point. The other standards, speed and crossfall
                // setters follow the same sequence.
                if (ClWeakRef.LocationType != value)
                {
                    ClWeakRef.LocationType = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("LocationType changed", true);
                }
            }
        }

        [Browsable(false)]
        public string DesignStandardID
        {
            get { return ClWeakRef.DesignStandardID; }
            set
            {
                if (ClWeakRef.DesignStandardID != value)
                {
                    ClWeakRef.DesignStandardID = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("DesignStandardID changed", true);
                }
            }
        }
        [Browsable(false)]
        public RoadCategory Category
        {
            get { return ClWeakRef.Category; }
            set
            {
                if (ClWeakRef.Category != value)
                {
                    ClWeakRef.Category = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("Category changed", true);
                }
            }
        }

        [Browsable(false)]
        public AreaTerrainType TerrainType
        {
            get { return ClWeakRef.TerrainType; }
            set
            {
                if (ClWeakRef.TerrainType != value)
                {
                    ClWeakRef.TerrainType = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("TerrainType changed", true);
                }
            }
        }


        [Category("\t\tStandards"),
        DisplayName("Max. Design Speed"),
        PropertyOrder(4),
        Description("Maximum design speed as specified by the guideline")]
        public int MaxDesignSpeed
        {
            // Read-only: the value comes from the line, and the facade offers no way to set it.
            get { return ClWeakRef.MaxDesignSpeed; }
        }


        [Browsable(false)]
        public double MaxSuperelevationRate
        {
            get { return 0; }
        }

        #endregion Design Specs.

        #region Design Parameters

        /// <summary>
        /// Gets/sets the user specified design speed.
        /// </summary>
        [Category("Design Parameter"),
        DisplayName("Design Speed"),
        PropertyOrder(1),
        Description("Design speed required"),
        Editor(typeof(UIEditor.DesignSpeedUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public int UserDesignSpeed
        {
            get
            {
                try
                {
                    // This is the only getter here that catches failures. Any exception, including
                    // the one thrown when ClWeakRef is null, shows 0 instead of propagating to the
                    // grid.
                    return this.ClWeakRef.UserDesignSpeed;
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                // Unlike the getter, the setter is unguarded and follows the same
                // change-reset-undo sequence as the standards setters.
                if (ClWeakRef.UserDesignSpeed != value)
                {
                    ClWeakRef.UserDesignSpeed = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("UserDesignSpeed changed", true);
                }
            }
        }

        [Browsable(false)]
        public double SuperelevationRate
        {
            get { return 0; }
            set
            {
            }
        }

        [Browsable(false)]
        public double CrossfallRateLeft
        {
            get { return ClWeakRef.CrossfallRateLeft; }
            set
            {
                if (ClWeakRef.CrossfallRateLeft != value)
                {
                    ClWeakRef.CrossfallRateLeft = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("CrossfallRateLeft changed", true);
                }
            }
        }

        [Browsable(false)]
        public double CrossfallRateRight
        {
            get { return ClWeakRef.CrossfallRateRight; }
            set
            {
                if (ClWeakRef.CrossfallRateRight != value)
                {
                    ClWeakRef.CrossfallRateRight = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
                    ProjWeakRef.SetUndoPoint("CrossfallRateRight changed", true);
                }
            }
        }

        [Browsable(false)]
        [Category("Design Parameter"),
        DisplayName("Crossfall Rate (LHS), %"),
        PropertyOrder(5),
        Description("Crossfall rate for left hand side of road.")]
        public string CrossfallRateLeftT
        {
            // The "%" custom format multiplies by 100 and appends a percent sign, so a stored rate
            // of 0.025 displays as "2.5 %".
            get { return ClWeakRef.CrossfallRateLeft.ToString("0.0 %"); }
            set
            {
                // Leading blanks are trimmed, then the text is cut at the first '%' if it is not
                // the first character. For example, "  2.5 %" becomes "2.5 ", which
                // double.TryParse accepts (trailing white space is allowed) and stores as 0.025
                // through CrossfallRateLeft. Text that does not parse is ignored silently.
                value = value.TrimStart();
                int index = value.IndexOf('%');
                value = value.Substring(0, index > 0 ? index : value.Length);
                // Storing through the CrossfallRateLeft property rather than the line means the
                // change-reset-undo sequence runs.
                if (double.TryParse(value, out double result))
                    this.CrossfallRateLeft = result / 100.0;
            }
        }

        [Browsable(false)]
        [Category("Design Parameter"),
        DisplayName("Crossfall Rate (RHS), %"),
        PropertyOrder(6),
        Description("Crossfall rate for right hand side of road.")]
        public string CrossfallRateRightT
        {
            get { return ClWeakRef.CrossfallRateRight.ToString("0.0 %"); }
            set
            {
                // Same parsing as the left-hand text setter. "3%" yields "3" and stores 0.03,
                // while "%3" keeps the leading '%', fails to parse and leaves the rate unchanged.
                value = value.TrimStart();
                int index = value.IndexOf('%');
                value = value.Substring(0, index > 0 ? index : value.Length);
                if (double.TryParse(value, out double result))
                    this.CrossfallRateRight = result / 100.0;
            }
        }

        #endregion
        #region Update Design Standards
        /// <summary>
        /// Applies all four standards in one step by writing to the line directly, bypassing the
        /// per-property setters. The result is a single reset and a single undo point instead of
        /// four. No equality check is made, so an undo point is recorded even when nothing changed.
        /// </summary>
        public void ChangeStandards(TypeOfLocation location, string designStd, RoadCategory category, AreaTerrainType terrain)
        {
            ClWeakRef.LocationType = location;
            ClWeakRef.DesignStandardID = designStd;
            ClWeakRef.Category = category;
            ClWeakRef.TerrainType = terrain;
            // Runs after the four assignments, so the design speed is reset to whatever maximum
            // the line reports for the newly set standards.
            ClWeakRef.UserDesignSpeed = ClWeakRef.MaxDesignSpeed;
            ProjWeakRef.ResetAnalysisResult();
            ProjWeakRef.CurrentRoadString.ResetIntermediateData(true, true);
            ProjWeakRef.SetUndoPoint("DesignStandards changed", true);
        }
        #endregion

        #region More Info.
        [Category("Properties"),
        PropertyOrder(1)]
        public string Length
        {
            // Three decimals in the current culture. For example, a length of 12.3456 shows as
            // "12.346".
            get { return ClWeakRef.Length.ToString("0.000"); }
        }

        [Category("Properties"),
        PropertyOrder(2)]
        public string Bearing
        {
            // The bearing is shown to four decimals.
            get { return ClWeakRef.Bearing.ToString("0.0000"); }
        }
        #endregion
    }
    /// <summary>
    /// Designed for views to display/edit a <c>ElevationLine</c>.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class ElevationLineFacade : ValidatingObject
    {
        /// <summary>
        /// Same weak-reference scheme as ConstructionLineFacade, here around an ElevationLine.
        /// </summary>
        private WeakReference projRef;
        private WeakReference clRef;
        /// <summary>
        /// Ground levels for the two endpoints are captured once at construction. They stay 0
        /// unless the constructor taking a query function is used, and they do not follow later
        /// changes.
        /// </summary>
        private readonly double firstPointOgl, secondPointOgl;
        #region Weak References

        /// <summary>
        /// Gets a weak reference of the elevation line.
        /// </summary>
        [Browsable(false)]
        public ElevationLine ClWeakRef
        {
            get
            {
                if (clRef != null && clRef.IsAlive)
                {
                    return (clRef.Target as ElevationLine);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets a weak reference of the containing project.
        /// </summary>
        [Browsable(false)]
        public override Project ProjWeakRef
        {
            get
            {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                return null;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// This constructor registers no validators and queries no ground levels.
        /// </summary>
        public ElevationLineFacade(Project proj, ElevationLine pt)
        {
            this.projRef = new WeakReference(proj);
            this.clRef = new WeakReference(pt);
            this.firstPointOgl = this.secondPointOgl = 0;
        }
        /// <summary>
        /// Chains to the two-argument constructor first, then asks the query for each endpoint and
        /// divides the result by 1000. A query result of 125500 is stored as 125.5.
        /// </summary>
        public ElevationLineFacade(Project proj, ElevationLine pt, Func<VerticalPoint, double> oglQuery) : this(proj, pt)
        {
            this.firstPointOgl = oglQuery(pt.FirstPoint) / 1000.0;
            this.secondPointOgl = oglQuery(pt.SecondPoint) / 1000.0;
        }
        #endregion

        #region ID
        [Category("\t\tID"),
        DisplayName("Mark"),
        PropertyOrder(1),
        Description("Unique identification of a line")]
        public string Mark
        {
            get { return ClWeakRef.Mark; }
            // Assignments are discarded, so the mark cannot be changed through this facade.
            set { }
        }

        #endregion
        #region First Point
        [Category("\tFirst Point"),
        DisplayName("ID"),
        PropertyOrder(1)]
        public string FirstPointID
        {
            get { return ClWeakRef.FirstPoint.Mark; }
        }

        [Category("\tFirst Point"),
        DisplayName("Location"),
        PropertyOrder(2)]
        public string FirstPointLocation
        {
            get
            {
                // A new formatter is built from the project parameters on every read. The stored
                // chainage is first converted with GetOffsetChainage, then formatted for vertical
                // display alongside the elevation to three decimals.
                var formatter = new ChainageFormatter(ProjWeakRef.Parameter);
                return $"[{formatter.FormatForVertical(ProjWeakRef.CurrentRoadString.GetOffsetChainage(ClWeakRef.FirstPoint.Chainage))}, {ClWeakRef.FirstPoint.Elevation:F3}]";
            }
        }
        [Category("\tFirst Point"),
        DisplayName("Ogl"),
        PropertyOrder(3)]
        public string FirstPointOgl
        {
            // Shows the value captured at construction, not a fresh query.
            get { return $"{this.firstPointOgl:F3}"; }
        }
        #endregion

        #region Second Point
        [Category("\tSecond Point"),
        DisplayName("ID"),
        PropertyOrder(1)]
        public string SecondPointID
        {
            get { return ClWeakRef.SecondPoint.Mark; }
        }
        [Category("\tSecond Point"),
        DisplayName("Location"),
        PropertyOrder(2)]
        public string SecondPointLocation
        {
            get
            {
                // Mirrors FirstPointLocation for the line's second vertical point.
                var formatter = new ChainageFormatter(ProjWeakRef.Parameter);
                return $"[{formatter.FormatForVertical(ProjWeakRef.CurrentRoadString.GetOffsetChainage(ClWeakRef.SecondPoint.Chainage))}, {ClWeakRef.SecondPoint.Elevation:F3}]"; ;
            }
        }
        [Category("\tSecond Point"),
        DisplayName("Ogl"),
        PropertyOrder(3)]
        public string SecondPointOgl
        {
            get { return $"{this.secondPointOgl:F3}"; }
        }

        #endregion

        #region More Info.
        [Category("Properties"),
        PropertyOrder(1)]
        public string Length
        {
            get { return ClWeakRef.Length.ToString("0.000"); }
        }


        #endregion
    }

    /// <summary>
    /// Data structure on display/edit for VerticalPoint object.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class VertPointFacade : ValidatingObject, INamedEntity
    {
        /// <summary>
        /// Same weak-reference scheme as the line facades, around a single VerticalPoint.
        /// </summary>
        private WeakReference projRef;
        private WeakReference ptRef;
        /// <summary>
        /// Ground level captured once at construction, already divided by 1000. It is 0 when the
        /// two-argument constructor is used.
        /// </summary>
        private readonly double ogl;
        #region Weak References

        /// <summary>
        /// Gets a weak reference to the pt.
        /// </summary>
        [Browsable(false)]
        public VerticalPoint PtWeakRef
        {
            get
            {
                if (ptRef != null && ptRef.IsAlive)
                {
                    return (ptRef.Target as VerticalPoint);
                }
                return null;
            }
        }
        /// <summary>
        /// Gets a weak reference to the containing project.
        /// </summary>
        public override Project ProjWeakRef
        {
            get
            {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                return null;
            }
        }
        #endregion

        #region Constructors

        public VertPointFacade(Project proj, VerticalPoint pt)
        {
            this.projRef = new WeakReference(proj);
            this.ptRef = new WeakReference(pt);
            // Validators are keyed by property name. The Mark and Chainage setters look them up
            // through GetBrokenValidation before applying a change.
            AddValidator(new DALSARIO.BrivoVik.Validation.MarkIsNotEmptyValidator("Mark", "Mark is empty"));
            // The lambda runs when validation runs, not now. It reads the road string's current
            // vertical points and excludes this point, so keeping the point's own mark is not
            // reported as a duplicate.
            AddValidator(new DALSARIO.BrivoVik.Validation.MarkIsUniqueValidator("Mark", "Mark cannot be duplicated!",
                                                () => ProjWeakRef.CurrentRoadString.VertPoints.Where(y => y != this.PtWeakRef).Select(x => x.Mark)));
            // The message is built once, here, from the offset chainage at 0 and at the road
            // string's length. If those calls return 1000 and 1250.5, it reads "between 1000 and
            // 1250.500m". The text is not rebuilt if the road string later changes length.
            AddValidator(new DALSARIO.BrivoVik.Validation.InvalidChainageValidator(
                "Chainage must be a positive value between "
                + ProjWeakRef.CurrentRoadString.GetOffsetChainage(0).ToString() + " and "
                + ProjWeakRef.CurrentRoadString.GetOffsetChainage(proj.CurrentRoadString.GetLength()).ToString("0.000m")
            ));
            
        }
        public VertPointFacade(Project proj, VerticalPoint pt, Func<VerticalPoint, double> oglQuery) : this(proj, pt)
        {
            // Chains to the two-argument constructor so all validators are registered, then stores
            // the queried level divided by 1000.
            this.ogl = oglQuery(pt) / 1000.0;
        }
        #endregion

        [Category("ID"),
        DisplayName("Mark"),
        PropertyOrder(1),
        Description("Unique identification of a vertical point")]
        public string Mark
        {
            get { return PtWeakRef.Mark; }
            set
            {
                // Validation runs on the trimmed text. Every broken rule's description is joined,
                // one per line, into a single message box, and the edit is then abandoned.
                string newMark = value.Trim();
                var collection = base.GetBrokenValidation("Mark", newMark);
                if (collection.Count > 0)
                {
                    string message = string.Empty;
                    foreach (var item in collection)
                    {
                        message = message + item.Description + Environment.NewLine;
                    }
                    System.Windows.Forms.MessageBox.Show(message, "Invalid Mark");
                    return;
                }
                // Only a changed mark clears the analysis result and records an undo point. The
                // road string's intermediate data is not reset for a mark change.
                if (PtWeakRef.Mark != value)
                {
                    PtWeakRef.Mark = value;
                    ProjWeakRef.ResetAnalysisResult();
                    ProjWeakRef.SetUndoPoint("Mark changed", true);
                }
            }
        }

        #region Design Properties
        [Category("Location"),
        DisplayName("Chainage"),
        PropertyOrder(1),
        Description("X-coordinate")]
        public double Chainage
        {
            // The point stores an absolute chainage. The grid shows it converted to offset
            // chainage and rounded to three decimals.
            get { return Math.Round(ProjWeakRef.CurrentRoadString.GetOffsetChainage(PtWeakRef.Chainage), 3); }
            set
            {
                // The entered value is an offset chainage, so it is converted back to absolute
                // before validation and comparison. That way the chainage validator and the point
                // both work in absolute terms.
                var newChainage = ProjWeakRef.CurrentRoadString.GetAbsoluteChainage(value);
                var collection = base.GetBrokenValidation("Chainage", newChainage);
                if (collection.Count> 0)
                {
                    // Only the first broken rule's description is shown, and the point is left
                    // where it was.
                    System.Windows.Forms.MessageBox.Show(collection[0].Description, "Invalid Chainage Value");
                    return;
                }

                if (PtWeakRef.Chainage != newChainage)
                {
                    // The move is delegated to the project with the point's current elevation,
                    // instead of being assigned to the point directly.
                    this.ProjWeakRef.RelocateVtPoint(this.PtWeakRef, newChainage, PtWeakRef.Elevation, true);
                }
            }
        }

        [Category("Location"),
        DisplayName("Elevation"),
        PropertyOrder(2),
        Description("Y-coordinate")]
        public double Elevation
        {
            // Rounded for display only. The setter compares against the unrounded stored value.
            get { return Math.Round(PtWeakRef.Elevation, 3); }
            set
            {
                if (PtWeakRef.Elevation != value)
                {
                    // Keeps the stored absolute chainage and changes only the elevation, again
                    // through the project.
                    this.ProjWeakRef.RelocateVtPoint(this.PtWeakRef, this.PtWeakRef.Chainage, value, true);
                }
            }
        }

        [Category("Location"),
        DisplayName("OGL"),
        PropertyOrder(3),
        Description("Original Ground Level")]
        public double Ogl
        {
            // Rounds the level captured at construction to three decimals.
            get { return Math.Round(this.ogl, 3); }
        }
        #endregion

    }

    /// <summary>
    /// Data structure on display/edit for HorzIPPt object.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class IPPointFacade : ValidatingObject, INamedEntity
    {
        /// <summary>
        /// Same weak-reference scheme, around a horizontal IP point.
        /// </summary>
        private WeakReference projRef;
        private WeakReference ptRef;
        #region Weak References

        /// <summary>
        /// Gets a weak reference to the pt.
        /// </summary>
        [Browsable(false)]
        public IPPoint PtWeakRef
        {
            get
            {
                if (ptRef != null && ptRef.IsAlive)
                {
                    return (ptRef.Target as IPPoint);
                }
                return null;
            }
        }
        /// <summary>
        /// Gets a weak reference to the containing project.
        /// </summary>
        public override Project ProjWeakRef
        {
            get
            {
                if (projRef != null && projRef.IsAlive)
                {
                    return projRef.Target as Project;
                }
                return null;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Registers the same two mark validators as VertPointFacade. No chainage validator is
        /// added, and coordinate edits are not validated.
        /// </summary>
        public IPPointFacade(Project proj, IPPoint pt)
        {
            this.projRef = new WeakReference(proj);
            this.ptRef = new WeakReference(pt);
            AddValidator(new DALSARIO.BrivoVik.Validation.MarkIsNotEmptyValidator("Mark", "Mark is empty"));
            // Evaluated at validation time over the road string's horizontal IP points, excluding
            // this point so it does not clash with its own mark.
            AddValidator(new DALSARIO.BrivoVik.Validation.MarkIsUniqueValidator("Mark", "Mark cannot be duplicated!",
                                                () => ProjWeakRef.CurrentRoadString.HorzIPPoints.Where(y => y != this.PtWeakRef).Select(x => x.Mark)));
        }
        #endregion

        #region ID
        [Category("ID"),
        DisplayName("Mark"),
        PropertyOrder(1),
        Description("Unique identification of an IP point")]
        public string Mark
        {
            get { return PtWeakRef.Mark; }
            set
            {
                string newMark = value.Trim();
                // Same rejection flow as the vertical point: trim, collect all broken rules, show
                // them together and abandon the edit.
                var collection = base.GetBrokenValidation("Mark", newMark);
                if (collection.Count > 0)
                {
                    string message = string.Empty;
                    foreach(var item in collection)
                    {
                        message = message + item.Description + Environment.NewLine;
                    }
                    System.Windows.Forms.MessageBox.Show(message, "Invalid Mark");
                    return;
                }
                // A changed mark clears the analysis result and records an undo point only.
                // Intermediate road string data is left alone.
                if (PtWeakRef.Mark != value)
                {
                    PtWeakRef.Mark = value;
                    ProjWeakRef.ResetAnalysisResult();                    
                    ProjWeakRef.SetUndoPoint("Mark changed", true);
                }
            }
        }

        #endregion
        #region Coordinates

        [Category("Location"),
        DisplayName("E"),
        PropertyOrder(1),
        Description("X-coordinate")]
        public double E
        {
            // E and N are displayed rounded to three decimals, while the setters compare against
            // the raw values.
            get { return Math.Round(PtWeakRef.E, 3); }
            set
            {
                // Because the comparison uses the raw coordinate, writing back a displayed value
                // counts as a change. For example, if E is stored as 100.12345 and shown as
                // 100.123, entering 100.123 moves the point to 100.123.
                if (PtWeakRef.E != value)
                {
                    // The move goes through the project with the new easting and the current
                    // northing. Unlike RelocateVtPoint, no extra flag is passed.
                    this.ProjWeakRef.RelocateHzPoint(this.PtWeakRef, value, this.PtWeakRef.N);
                }
            }
        }

        [Category("Location"),
        DisplayName("N"),
        PropertyOrder(2),
        Description("Y-coordinate")]
        public double N
        {
            get { return Math.Round(PtWeakRef.N, 3); }
            set
            {
                if (PtWeakRef.N != value)
                {
                    // Keeps the current easting and moves only the northing, through the same
                    // project call.
                    this.ProjWeakRef.RelocateHzPoint(this.PtWeakRef, this.PtWeakRef.E, value);
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// A named location record marked [Serializable] for binary serialization. It pairs a name with
    /// a PointD position.
    /// </summary>
    [Serializable()]
    public sealed class HorzIPTableLocation
    {
        public string Name { get; set; }

        public PointD Location { get; set; }

        /// <summary>
        /// Only the name is set here. Location stays at its default until it is assigned.
        /// </summary>
        public HorzIPTableLocation(string name)
        {
            this.Name = name;
        }
    }
}
