/*
 * Holds the horizontal alignment defaults offered for a road: a design standard selection
 * (location, standard ID, road category and terrain) plus the initial design speed and cross slope
 * derived from it. Unlike the other facades, it stores these values itself rather than writing
 * them to a wrapped object. It reads the project only to look up limits from the standards
 * provider and the terrain list. The constructor and ChangeStandards both set the four selection
 * fields first and then reset UserDesignSpeed to the maximum those fields allow, because
 * MaxDesignSpeed is computed from them.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Framework.Messaging;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.RenviTra.Engine.Standards.V1;
using DALSARIO.BrivoVik.UIEditor;
using DALSARIO.Parameters.Road;
using DALSARIO.Utilities;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace DALSARIO.BrivoVik
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public sealed class HorzDefaultFacade : IEditableRoadSpecs
    {
        /// <summary>
        /// Weak link to the project, used for standards and terrain lookups.
        /// </summary>
        private WeakReference projRef;       

        [Browsable(false)]
        public Project ProjWeakRef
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

        public HorzDefaultFacade(Project proj)
        {
            projRef = new WeakReference(proj);
            Mediator.Instance.Register(this);

            // The starting selection is urban, standard U1, the local street category from the
            // provider, and the terrain at index 1 of the urban terrain list. All of these must be
            // set before MaxDesignSpeed is read below.
            LocationType = TypeOfLocation.Urban;
            DesignStandardID = DALSARIO.RenviTra.Engine.Standards.V1.DesignStandards.U1;
            Category = ProjWeakRef.RoadProject.StandardsProvider.GetItem(DALSARIO.RenviTra.Engine.Standards.V1.DesignStandards.U1, DALSARIO.RenviTra.Engine.RoadCategory.LocalStreet).RoadCategory;
            TerrainType = ProjWeakRef.RoadProject.TerrainList.GetTerrains(LocationType)[1];

            UserDesignSpeed = this.MaxDesignSpeed;
            // The parameter is a percentage and is stored as a fraction: 2.5 becomes 0.025.
            CrossfallRate = proj.Parameter.RoadDesign.DefaultCrossfallRate / 100;
        }

        [Category("\t\tStandards")]
        [DisplayName("Design Standard")]
        [PropertyOrder(1)]
        [Description("The design standard of the road.")]
        [Editor(typeof(DesignStandardUIEditor), typeof(UITypeEditor))]
        public string DesignStandards
        {
            get
            {
                // The displayed text is rebuilt from the four selection fields on each read and
                // formatted according to whether the project uses the V1 standards. Assigning the
                // text leaves the fields unchanged.
                DesignType type = new DesignType();
                type.Category = this.Category;
                type.DesignStandardID = this.DesignStandardID;
                type.LocationType = this.LocationType;
                type.TerrainType = this.TerrainType;
                return type.ToString(((Project)projRef.Target).Parameter.RoadDesign.DesignStandards == ParaRoad.StandardType.V1);
            }
            set
            {
            }
        }

        [Browsable(false)]
        public TypeOfLocation LocationType { get; set; }

        [Browsable(false)]
        public string DesignStandardID { get; set; }

        [Browsable(false)]
        public string RoadCategory
        {
            get
            {
                return EnumHelper.ToReadableString(Category);
            }
        }

        [Browsable(false)]
        public RoadCategory Category { get; set; }

        [Browsable(false)]
        public AreaTerrainType TerrainType { get; set; }

        [Category("\t\tStandards")]
        [DisplayName("Max. Design Speed")]
        [PropertyOrder(4)]
        [Description("Maximum design speed as specified by the guideline")]
        public int MaxDesignSpeed
        {
            get
            {
                try
                {
                    // Looks up the category's speeds for the selected standard and picks the one
                    // for the terrain ID. Any failure, such as a missing entry or a collected
                    // project, yields 0.
                    return ProjWeakRef.RoadProject.StandardsProvider.GetItem(this.DesignStandardID, this.Category).AllSpeeds[this.TerrainType.ID];
                }
                catch
                {
                    return 0;
                }
            }
        }

        [Category("\t\tStandards")]
        [DisplayName("Max. Super-elevation Rate")]
        [PropertyOrder(2)]
        [Description("Maximum rate of super-elevation as specified by the guideline")]
        public double MaxSuperelevationRate
        {
            get
            {
                try
                {
                    // Depends only on the location type; any exception yields 0.
                    return ProjWeakRef.RoadProject.DefaultMaxSuperelevationRate(this.LocationType);
                }
                catch
                {
                    return 0;
                }
            }
        }

        [Category("Initial Value")]
        [DisplayName("Design Speed")]
        [PropertyOrder(1)]
        [Description("Design speed required")]
        [Editor(typeof(DesignSpeedUIEditor), typeof(UITypeEditor))]
        public int UserDesignSpeed { get; set; }

        [Browsable(false)]
        public double SuperelevationRate
        {
            // Not stored here, and hidden from the grid. Any read or write throws
            // NotSupportedException.
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Stored as a fraction; CrossfallRateT is the percentage text shown and edited in the
        /// grid.
        /// </summary>
        [Browsable(false)]
        public double CrossfallRate { get; set; }

        [Category("Initial Value")]
        [DisplayName("Cross Slope Rate, %")]
        [PropertyOrder(4)]
        [Description("Cross slope rate. Set this as positive value. It will be assigned properly for each straight road assuming normal crown.")]
        public string CrossfallRateT
        {
            get
            {
                // The percent format multiplies by 100, so 0.025 shows as "2.5 %".
                return CrossfallRate.ToString("0.0 %");
            }
            set
            {
                // Trace for " 2.5 %": it is trimmed to "2.5 %", '%' is found at index 4, and "2.5
                // " parses to 2.5, which is stored as 0.025. Text without '%' is parsed whole.
                // Text that fails to parse under the current culture, including text starting with
                // '%', leaves the rate unchanged.
                value = value.TrimStart();
                int ind = value.IndexOf('%');
                string numberText = value.Substring(0, ind > 0 ? ind : value.Length);
                double res;
                if (double.TryParse(numberText, out res))
                {
                    CrossfallRate = res / 100;
                }
            }
        }

        /// <summary>
        /// Replaces the whole selection at once and resets the design speed to the new maximum,
        /// discarding any speed the user had entered.
        /// </summary>
        public void ChangeStandards(TypeOfLocation location, string designStd, RoadCategory category, AreaTerrainType terrain)
        {
            LocationType = location;
            DesignStandardID = designStd;
            Category = category;
            TerrainType = terrain;

            UserDesignSpeed = this.MaxDesignSpeed;
        }
    }
}
