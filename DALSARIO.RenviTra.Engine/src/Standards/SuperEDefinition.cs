/*
 * Holds design-standard records and the superelevation definition at a point on an alignment.
 * DesignType acts as a value-like key: its equality and hash use the same four fields, so it can
 * index a dictionary. SuperElevationDefinition stores its state through the base class's Get/Set
 * members, keyed by the property-name constants. LeftSuperE and RightSuperE are derived from Type,
 * the crossfall rates, the curve direction and SuperEValue. Serialize writes only Type and
 * SuperEValue, so CrossFallRateIn and HorzCurve must be supplied separately.
 */
using System;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine.Superelevation;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine.Standards
{
    public class DesignStandard
    {
        public string Type { get; internal set; }

        public RoadCategory RoadCategory { get; internal set; }

        public string ProjectedADT { get; internal set; }

        /// <summary>
        /// Holds a three-element array of zeros until it is replaced.
        /// </summary>
        public int[] AllSpeeds { get; internal set; } = new int[3];
    }

    public class DesignType
    {
        public TypeOfLocation LocationType { get; set; }

        public string DesignStandardID { get; set; }

        public RoadCategory Category { get; set; }

        public AreaTerrainType TerrainType { get; set; }

        /// <summary>
        /// Serve as the unique key the the map.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the terrain's ID rather than the terrain object, matching Equals, so two
            // DesignType values that Equals treats as the same also hash the same.
            return LocationType.GetHashCode() ^
                   DesignStandardID.GetHashCode() ^
                   Category.GetHashCode() ^
                   TerrainType.ID.GetHashCode();
        }

        /// <summary>
        /// Loosely same objects if the have the same type/standard.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var other = obj as DesignType;
            if (other == null)
            {
                return false;
            }

            // Terrain types are compared by ID only, so different terrain objects with the same ID
            // count as equal.
            return other.LocationType == LocationType &&
                   other.DesignStandardID == DesignStandardID &&
                   other.Category == Category &&
                   other.TerrainType.ID == TerrainType.ID;
        }

        public string ToString(bool includeCategory)
        {
            if (includeCategory)
            {
                // With includeCategory true, the readable category is placed between the standard
                // ID and the terrain.
                return string.Format("{0} [{1}]: {2} - {3}", LocationType, DesignStandardID,
                    EnumHelper.ToReadableString(Category), TerrainType);
            }
            return string.Format("{0} [{1}]: {2}", this.LocationType, this.DesignStandardID, this.TerrainType);
        }
    }
}

namespace DALSARIO.RenviTra.Engine.Superelevation
{
    /// <summary>
    /// Definition of Superelevation.
    /// </summary>
    public class SuperElevationDefinition : ObservableObject, IMESSerialize
    {
        public const string TypeProperty = "Type";

        public SuperElevationDefinition()
        {

        }

        /// <summary>
        /// HorzCurve is copied before SuperEValue because the SuperEValue setter clamps against
        /// HorzCurve.MaxSuperElevationRate. Copying them in the other order would read an unset
        /// HorzCurve.
        /// </summary>
        public SuperElevationDefinition(SuperElevationDefinition copyFrom)
            : this()
        {
            Type = copyFrom.Type;
            CrossFallRateIn = copyFrom.CrossFallRateIn;
            HorzCurve = copyFrom.HorzCurve;
            SuperEValue = copyFrom.SuperEValue;
        }

        /// <summary>
        /// The type of Superevelation application.
        /// </summary>
        public SuperelevationValueType Type { get { return Get<SuperelevationValueType>(TypeProperty); } set { Set(value, TypeProperty); } }
        public const string CrossFallRateInProperty = "CrossFallRateIn";
        /// <summary>
        /// The crossfall rate at the specific point.
        /// </summary>
        public ICrossFallRateSpec CrossFallRateIn { get { return Get<ICrossFallRateSpec>(CrossFallRateInProperty); } set { Set(value, CrossFallRateInProperty); } }

        public const string HorzCurveProperty = "HorzCurve";

        /// <summary>
        /// The horizontal curve at this point.
        /// </summary>
        public IHorzCurve HorzCurve { get { return Get<IHorzCurve>(HorzCurveProperty); } set { Set(value, HorzCurveProperty); } }

        public const string SuperEValueProperty = "SuperEValue";

        /// <summary>
        /// The superElevation output from the design standards.
        /// </summary>
        public double SuperEValue
        {
            get { return Get<double>(SuperEValueProperty); }
            set
            {
                // Values above the curve's maximum are stored as that maximum; for example, 0.08
                // with a maximum of 0.06 is stored as 0.06. Values below the maximum, including
                // negatives, are stored unchanged. A HorzCurve must therefore be assigned before
                // any set.
                if (value > HorzCurve.MaxSuperElevationRate)
                {
                    value = HorzCurve.MaxSuperElevationRate;
                }
                Set(value, SuperEValueProperty);
            }
        }

        public const string LeftSuperEProperty = "LeftSuperE";

        [Delegator(TypeProperty)]  //Type
        [Delegator(CrossFallRateInProperty, "CrossfallRateLeft")] //CrossFallRateIn.CrossfallRateLeft
        [Delegator(CrossFallRateInProperty, "CrossfallRateRight")]    //CrossFallRateIn.CrossfallRateRight
        [Delegator(HorzCurveProperty, "IsLeftTurning")]    //HorzCurve.IsLeftTurning
        [Delegator(SuperEValueProperty)]   //SuperEValue
        public double LeftSuperE
        {
            get
            {
                // Example for the default branch, with SuperEValue 0.06 and left crossfall -0.025:
                // on a left-turning curve, Min(-0.06, -0.025) gives -0.06, and on a right-turning
                // curve the left side is 0.06. NC returns the stored left crossfall unchanged, and
                // RC negates it on right-turning curves.
                switch (Type)
                {
                    case SuperelevationValueType.Invalid:
                        return double.NaN;
                    case SuperelevationValueType.NC:
                        return CrossFallRateIn.CrossfallRateLeft;
                    case SuperelevationValueType.RC:
                        return HorzCurve.IsLeftTurning ? CrossFallRateIn.CrossfallRateLeft : -CrossFallRateIn.CrossfallRateLeft;
                    default:
                        return HorzCurve.IsLeftTurning ? Math.Min(-SuperEValue, CrossFallRateIn.CrossfallRateLeft) : SuperEValue;
                }
            }
        }

        public const string RightSuperEProperty = "RightSuperE";

        [Delegator(TypeProperty)]  //Type
        [Delegator(CrossFallRateInProperty, "CrossfallRateLeft")] //CrossFallRateIn.CrossfallRateLeft
        [Delegator(CrossFallRateInProperty, "CrossfallRateRight")]    //CrossFallRateIn.CrossfallRateRight
        [Delegator(HorzCurveProperty, "IsLeftTurning")]    //HorzCurve.IsLeftTurning
        [Delegator(SuperEValueProperty)]   //SuperEValue
        public double RightSuperE
        {
            get
            {
                // Mirrors LeftSuperE. On a left-turning curve the right side takes +SuperEValue;
                // on a right-turning curve it takes the lesser of -SuperEValue and the right
                // crossfall. RC negates the right crossfall on left-turning curves.
                switch (Type)
                {
                    case SuperelevationValueType.Invalid:
                        return double.NaN;
                    case SuperelevationValueType.NC:
                        return CrossFallRateIn.CrossfallRateRight;
                    case SuperelevationValueType.RC:
                        return HorzCurve.IsLeftTurning ? -CrossFallRateIn.CrossfallRateRight : CrossFallRateIn.CrossfallRateRight;
                    default:
                        return HorzCurve.IsLeftTurning ? SuperEValue : Math.Min(-SuperEValue, CrossFallRateIn.CrossfallRateRight);
                }
            }
        }

        public override string ToString()
        {
            // Values are shown as percentages with one or two decimals; for example, 0.025 gives
            // 2.5 and 0.0612 gives 6.12. Invalid and any other type not listed give an empty
            // string.
            switch (Type)
            {
                case SuperelevationValueType.NC:
                    return "NC (" + (LeftSuperE * 100).ToString("0.0#") + ", " + (RightSuperE * 100).ToString("0.0#") + ")";
                case SuperelevationValueType.RC:
                    return "RC (" + (LeftSuperE * 100).ToString("0.0#") + ", " + (RightSuperE * 100).ToString("0.0#") + ")";
                case SuperelevationValueType.Value:
                    return (SuperEValue * 100).ToString("0.0#");
            }
            return string.Empty;
        }

        /// <summary>
        /// Serialize the object.
        /// </summary>
        /// <param name="writer"></param>
        public void Serialize(BinaryWriter writer)
        {
            // Writes the type as an int followed by SuperEValue, and Deserialize must read the
            // same two values in the same order.
            writer.Write((int)Type);
            writer.Write(SuperEValue);
        }

        /// <summary>
        /// Deserialize the object.
        /// </summary>
        /// <param name="reader"></param>
        public void Deserialize(BinaryReader reader)
        {
            // Assigning SuperEValue runs the clamping setter, so HorzCurve must already be set,
            // and a stored value above its maximum comes back clamped.
            Type = (SuperelevationValueType)reader.ReadInt32();
            SuperEValue = reader.ReadDouble();
        }
    }
}
