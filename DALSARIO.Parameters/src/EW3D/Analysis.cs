/*
 * Holds analysis settings that are edited in a property grid and stored as a versioned binary
 * stream. The constructor applies LoadDefaults, and afterwards the setters keep dependent values
 * in step: an engine change recomputes InterpolationTechniqueCGAPI, a preset grid-size type
 * supplies the grid size, and pixel size is kept positive. Update sets visibility and read-only
 * flags by display name and then calls CheckValues, which forces MeshMethod into the set allowed
 * for the current CutFillMethod. Serialize writes the version number followed by the version-19
 * layout, which is mostly built by each SerializeVerN extending the previous one, and Deserialize
 * reads versions 1 to 19 the same way.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using DALSARIO.Utilities;

namespace DALSARIO.Parameters.EW3D
{
    [TypeConverter(typeof(DALSARIO.Utilities.PropertiesDeluxeTypeConverter))]
    public class Analysis : DALSARIO.Utilities.Interface.IMESSerialize, DALSARIO.Utilities.Interface.IMESCopy<Analysis>
    {
        /// <summary>
        /// The format version that Serialize writes. Because it is fixed at 19, Serialize always
        /// emits the version-19 layout. A new layout needs a higher number here, a SerializeVerN
        /// that chains to the previous one, a matching DeserializeVerN, and a case for it in both
        /// switches.
        /// </summary>
        internal int Version
        {
            get { return 19; }
        }

        #region Private Variables

        /// <summary>
        /// The PlatformGridSizeType setter keeps platformGridSize in step with this field, but
        /// LoadDefaults and deserialization write the field directly and skip that sync.
        /// </summary>
        private PlatformGridSizeEnum platformGridSizeType = PlatformGridSizeEnum.Low;
        /// <summary>
        /// Changes through PlatformGridSize only when the type is UserDefined; for a preset type it
        /// is copied from the enum's numeric value.
        /// </summary>
        private int platformGridSize;
        /// <summary>
        /// The constructor runs LoadDefaults, which replaces this 500.0 initializer with 50, so a
        /// new instance starts at 50.
        /// </summary>
        private double pixelSize = 500.0;
        /// <summary>
        /// LoadDefaults writes this field directly, so setting its default does not recompute
        /// InterpolationTechniqueCGAPI.
        /// </summary>
        private EngineEnum engineType;
        #endregion

        #region Public Properties

        /// <summary>
        /// The initializer and LoadDefaults both give 500000; the value is only persisted by format
        /// 11 and later.
        /// </summary>
        [Category("General")]
        [DisplayName("Grid Cluster")]
        [PropertyOrder(11)]
        [Description("Number of grid to be used in survey points clustering")]
        public int MaxSurveyorPoints { get; set; } = 500000;
        /// <summary>
        /// Hidden from the grid. LoadDefaults, run by the constructor, overwrites this 5000
        /// initializer with 500.
        /// </summary>
        [Category("General")]
        [DisplayName("Distance Between Rays")]
        [PropertyOrder(14)]
        [Description("Used in Autoslope, the distance between rays is measured in mm, it controls how fine a slope section is, the bigger this number, the coaster the slope section will be.")]
        [Browsable(false)]
        public double RayIntervals { get; set; } = 5000.0;

        /// <summary>
        /// All settings come from LoadDefaults, so a field initializer only takes effect where
        /// LoadDefaults leaves a member alone, as with InterpolationTechniqueCGAPI, which keeps its
        /// enum default.
        /// </summary>
        public Analysis()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Resets the settings through fields and auto-properties without firing the cross-property
        /// logic: engineType and platformGridSizeType go straight to their fields, so neither
        /// InterpolationTechniqueCGAPI nor the grid size is derived here.
        /// </summary>
        public void LoadDefaults()
        {
            platformGridSizeType = PlatformGridSizeEnum.Low;
            // Set explicitly because the grid-size-type setter, which would otherwise derive this
            // value from the enum, is skipped.
            platformGridSize = 8;
            InterpolationTechnique = InterpolationTechnique.Nearest;
            MaxGradientAllowed = 10;
            EnableAutoSlope = true;
            MeshMethod = MeshingMethod.TIN;
            MeshSize = 10000.0;
            ContourInterval = 2000.0;
            MaximumZLevel = 0;
            MinimumZLevel = 0;
            PlatformMark = PlatformMarkEnum.UserDefined;
            MaxSurveyorPoints = 500000;
            // Assigned to the field; 50 is positive, so the PixelSize guard would leave it
            // unchanged anyway.
            pixelSize = 50;
            RayIntervals = 500;
            // New cut/fill is paired with TIN meshing, which AllowedMeshingValues permits, so
            // CheckValues keeps this combination as it is.
            CutFillMethod = Parameters.EW3D.CutFillMethod.New;
            MeshElementSize = 80;
            OglArea = OglArea.Boundary;
            MaxContourInterval = 500;
            engineType = EngineEnum.Native;
            CentralizeJointInSlopes = false;
        }

        [Category("3D View")]
        [DisplayName("Contour Interval (mm)")]
        [PropertyOrder(1)]
        [Description("Contour interval, used in 3D view")]
        public double ContourInterval { get; set; }
        [Category("3D View")]
        [DisplayName("Max. Contour Intervals")]
        [PropertyOrder(2)]
        [Description("Contours won't be calculated if there are more intervals than this value.")]
        public int MaxContourInterval { get; set; }
        [Category("3D View")]
        [DisplayName("Maximum Z Level (m)")]
        [PropertyOrder(3)]
        [Description("If set value is higher than highest available survey point level, set value shall override maximum Z level in 3D and 3D PL View; If set value is lower, 3D and 3D PL View shall use highest available survey point level as maximum Z level. Set Value to zero to allow highest available survey point level to be maximum Z level.")]
        public double MaximumZLevel { get; set; }
        [Category("3D View")]
        [DisplayName("Minimum Z Level (m)")]
        [PropertyOrder(4)]
        [Description("If set value is lower than lowest available survey point level, set value shall override minimum Z level in 3D and 3D PL View; If set value is higher, 3D and 3D PL View shall use lowest available survey poin tlevel as minimum Z level. Set value to zero to allow lowest available survey point level to be minimum Z level.")]
        public double MinimumZLevel { get; set; }

        [Category("General")]
        [DisplayName("Engine")]
        [PropertyOrder(0)]
        [Description("Old: Overlaying of mesh is done on per-platform basis\nNew: Overlaying of mesh is done on batch basis")]
        [TypeConverter(typeof(EnumConverter))]
        [Browsable(false)]
        public EngineEnum EngineType
        {
            get
            {
                return engineType;
            }
            set
            {
                // Only a real change triggers the recompute, so assigning the current value keeps
                // a CGAPI technique the user picked.
                if (engineType != value)
                {
                    engineType = value;
                    // Overwrites the CGAPI technique from the native one. For example, with
                    // InterpolationTechnique set to Cubic, switching engine yields Quadratic.
                    InterpolationTechniqueCGAPI = UpdateCGAPITechnique();
                }
            }
        }

        /// <summary>
        /// Cubic and V4 both collapse to Quadratic, while Linear and Nearest map to their
        /// namesakes. Any other value throws NotSupportedException, which then propagates out of
        /// the EngineType setter.
        /// </summary>
        private InterpolationTechniqueCGAPI UpdateCGAPITechnique()
        {
            // Correlate back the native with CGAPI
            switch (InterpolationTechnique)
            {
                case InterpolationTechnique.Cubic:
                case InterpolationTechnique.V4: return Parameters.EW3D.InterpolationTechniqueCGAPI.Quadratic;
                case InterpolationTechnique.Linear: return Parameters.EW3D.InterpolationTechniqueCGAPI.Linear;
                case InterpolationTechnique.Nearest: return Parameters.EW3D.InterpolationTechniqueCGAPI.Nearest;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the CGAPI technique's enum name whatever the engine, so InterpolationTechnique
        /// only affects the result once an engine change has synced it.
        /// </summary>
        public string GetInterpolationTechnique()
        {
            // CG API only for now
            return InterpolationTechniqueCGAPI.ToString();
        }

        [Category("General")]
        [DisplayName("Cut/fill Method")]
        [PropertyOrder(1)]
        [Description("Old: Overlaying of mesh is done on per-platform basis\nNew: Overlaying of mesh is done on batch basis")]
        [TypeConverter(typeof(EnumConverter))]
        public CutFillMethod CutFillMethod { get; set; }

        /// <summary>
        /// Shares the display name "Interpolate Technique" with InterpolationTechniqueCGAPI; Update
        /// tells the two apart by member Name and shows exactly one of them.
        /// </summary>
        [Category("General")]
        [DisplayName("Interpolate Technique")]
        [PropertyOrder(2)]
        [Description("Nearest : Spline interpolation based on nearest control points.\r\nLinear : Linear spline interpolation.\r\nCubic : Cubic spline interpolation.\r\nV4 : Radial basis function interpolation.")]
        [TypeConverter(typeof(Parameters.EW3D.InterpolationTechniqueConverter))]
        [PropertyAttributesProvider("Update")]
        public InterpolationTechnique InterpolationTechnique { get; set; }


        /// <summary>
        /// CGAPI Interpolation technique
        /// </summary>
        [Category("General")]
        [DisplayName("Interpolate Technique")]
        [PropertyOrder(2)]
        [Description("Nearest : Spline interpolation based on nearest control points.\r\nLinear : Linear spline interpolation.\r\nQuadratic : Quadratic spline interpolation.")]
        [TypeConverter(typeof(EnumConverter))]
        [PropertyAttributesProvider("Update")]
        public InterpolationTechniqueCGAPI InterpolationTechniqueCGAPI { get; set; }

        [Category("General")]
        [DisplayName("Max Gradient Allowed (%)")]
        [PropertyOrder(3)]
        [Description("Maximum gradient allowed for platforms. To disable platforms gradient checking, set the value to zero.")]
        public double MaxGradientAllowed { get; set; }

        [Category("Slope")]
        [DisplayName("Auto Slope")]
        [PropertyOrder(4)]
        [Description("Set True to enable Auto Slope on plan and to include earthwork volume from Auto Slope into DTM calculation.")]
        [TypeConverter(typeof(Converter.YesNoConverter))]
        public bool EnableAutoSlope { get; set; }

        [Category("Slope")]
        [DisplayName("Centralize Common Slopes")]
        [PropertyOrder(5)]
        [Description("Indicates the Autoslope behavior when 2 overlapping platform edges are both set to slope IN. If yes, the program will attempt to have the slope centralized on the joint line. Otherwise, the slope will be towards one side only.")]
        [TypeConverter(typeof(Converter.YesNoConverter))]
        public bool CentralizeJointInSlopes { get; set; }

        [Category("General")]
        [DisplayName("Meshing Method")]
        [PropertyOrder(6)]
        [Description("Controlled by Size : Mesh generation will be controlled by \"Mesh Size\".\r\nConstant Step per Platform : This mesh method generates roughly the same number of meshes for each platform, the mesh member is determined by \"Platform Grid Size\", the higher the number of \"Platform Grid Size\", the more mesh there are.")]
        [TypeConverter(typeof(MeshingMethodTypeConverter))]
        public MeshingMethod MeshMethod { get; set; }

        [Category("General")]
        [DisplayName("Platform Grid Size Enum")]
        [PropertyOrder(7)]
        [Description("Platform Grid Size Enum")]
        [TypeConverter(typeof(PlatformGridSizeTypeConverter))]
        [PropertyAttributesProvider("Update")]
        public PlatformGridSizeEnum PlatformGridSizeType
        {
            get { return platformGridSizeType; }
            set
            {
                platformGridSizeType = value;
                // For a preset, the enum's underlying integer becomes the grid size. UserDefined
                // keeps the current size so the user can edit it.
                if (platformGridSizeType != PlatformGridSizeEnum.UserDefined)
                {
                    platformGridSize = (int)platformGridSizeType;
                }
            }
        }

        [Category("General")]
        [DisplayName("Platform Grid Size")]
        [PropertyOrder(8)]
        [Description("Platform Grid Size")]
        [PropertyAttributesProvider("Update")]
        public int PlatformGridSize
        {
            get
            {
                return platformGridSize;
            }
            set
            {
                // When the type is not UserDefined, the assignment is dropped without any message,
                // since the preset owns the value.
                if (PlatformGridSizeType == PlatformGridSizeEnum.UserDefined)
                {
                    // Accepts 1 to 20 inclusive. For example, 25 shows a message box and keeps the
                    // old size, while 20 is stored. The message box appears even when the setter
                    // is called from code.
                    if (value < 1 || value > 20)
                    {
                        MessageBox.Show("Platform grid size must be between 1 and 20.");
                        return;
                    }
                    else
                    {
                        platformGridSize = value;
                    }
                }
            }
        }

        [Category("General")]
        [DisplayName("Mesh Size (mm)")]
        [PropertyOrder(9)]
        [Description("Mesh Size")]
        [PropertyAttributesProvider("Update")]
        public double MeshSize { get; set; }

        [Category("General")]
        [DisplayName("Mesh Element Size")]
        [PropertyOrder(10)]
        [Description("Bigger value will generate a finer mesh but will take longer time to generate")]
        [PropertyAttributesProvider("Update")]
        public int MeshElementSize { get; set; }

        [Category("General")]
        [DisplayName("Platform Mark")]
        [PropertyOrder(12)]
        [Description("'User Defined' allow platform marks to be editable or left empty. 'Follow Index' will use plaftorms index number as mark and the mark cannot be edited or left empty.")]
        [TypeConverter(typeof(PlatformMarkEnumConverter))]
        [PropertyAttributesProvider("Update")]
        public PlatformMarkEnum PlatformMark { get; set; }

        /// <summary>
        /// PixelSize is used for reducing corner points to be one common point across the platform intersections with (or without) slopes.
        /// </summary>
        [Category("General")]
        [DisplayName("Pixel Size (mm)")]
        [PropertyOrder(13)]
        [Description("If the distance between platforms corner point or the intersecting points of platforms is within the specified pixel size, those points will be reduced to become a common point between platforms.")]
        public double PixelSize
        {
            get
            {
                // The getter repeats the guard because DeserializeVer12 writes pixelSize directly;
                // a stored zero becomes 0.0001 on the first read.
                ensurePixSizeNotZero();
                return pixelSize;
            }
            set
            {
                pixelSize = value;
                ensurePixSizeNotZero();
            }
        }

        private void ensurePixSizeNotZero()
        {
            // Any zero or negative value, such as -3, becomes 0.0001; positive values pass through
            // unchanged.
            if (pixelSize <= 0) pixelSize = 0.0001;
        }

        [Category("General")]
        [DisplayName("OGL Area")]
        [PropertyOrder(15)]
        [Description("Boundary: Top soil removed for all area within boundary\nPlatforms: Top soil removed for all platform and sloping area within boundary only")]
        public OglArea OglArea { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// The properties tagged PropertyAttributesProvider("Update") name this method. It receives
        /// one property's attributes per call and matches on display name, setting IsBrowsable and
        /// IsReadOnly only for the listed names; any other name falls straight through to
        /// CheckValues.
        /// </summary>
        public void Update(DALSARIO.Utilities.PropertyAttributes prop)
        {
            switch (prop.DisplayName)
            {
                case "Interpolate Technique":
                    // Both interpolation properties share this display name, and the XOR picks
                    // one. With the Native engine, InterpolationTechnique gives true^true = false
                    // (hidden) and InterpolationTechniqueCGAPI gives false^true = true (shown).
                    // Any other engine reverses this.
                    prop.IsBrowsable = (prop.Name == "InterpolationTechnique") ^ (EngineType == EngineEnum.Native);
                    // TIN meshing makes whichever technique is shown read-only.
                    prop.IsReadOnly = MeshMethod == MeshingMethod.TIN;
                    break;

                case "Platform Grid Size":
                    // The grid-size and mesh-size entries appear only under the Old cut/fill
                    // method.
                    prop.IsBrowsable = CutFillMethod == CutFillMethod.Old;
                    // Editable only when the preset is UserDefined and meshing is
                    // ConstantStepPerPlatform; if either condition fails, the entry is locked.
                    prop.IsReadOnly = platformGridSizeType != PlatformGridSizeEnum.UserDefined ||
                                     MeshMethod != MeshingMethod.ConstantStepPerPlatform;
                    break;

                case "Platform Grid Size Enum":
                    prop.IsBrowsable = CutFillMethod == CutFillMethod.Old;
                    prop.IsReadOnly = MeshMethod != MeshingMethod.ConstantStepPerPlatform;
                    break;

                case "Mesh Size (mm)":
                    prop.IsBrowsable = CutFillMethod == CutFillMethod.Old;
                    prop.IsReadOnly = !(MeshMethod == MeshingMethod.ControlledBySize);
                    break;

                case "Mesh Element Size":
                    // Visible only for New cut/fill with ControlledBySize meshing; this case never
                    // sets the read-only flag.
                    prop.IsBrowsable = CutFillMethod == CutFillMethod.New &&
                        MeshMethod == MeshingMethod.ControlledBySize;
                    break;
            }

            // Runs after every attribute query, so any grid refresh repairs a MeshMethod that no
            // longer fits the cut/fill method.
            CheckValues();
        }

        /// <summary>
        /// Maps each cut/fill method to its permitted meshing methods. The first entry of each
        /// array is the fallback CheckValues uses, and ConstantStepPerPlatform is allowed only with
        /// Old.
        /// </summary>
        internal static Dictionary<CutFillMethod, MeshingMethod[]> AllowedMeshingValues = new Dictionary<CutFillMethod, MeshingMethod[]>()
        {
             { CutFillMethod.Old, new[]{ MeshingMethod.ConstantStepPerPlatform,MeshingMethod.ControlledBySize,MeshingMethod.TIN } },
             { CutFillMethod.New, new[]{ MeshingMethod.ControlledBySize,MeshingMethod.TIN } }
        };

        void CheckValues()
        {
            // A MeshMethod not allowed for the current CutFillMethod is replaced by the first
            // allowed entry; for example, New with ConstantStepPerPlatform becomes
            // ControlledBySize. A CutFillMethod that is not a key makes the dictionary indexer
            // throw KeyNotFoundException.
            if (!AllowedMeshingValues[CutFillMethod].Contains(MeshMethod))
                MeshMethod = AllowedMeshingValues[CutFillMethod].First();
        }
        #endregion

        #region ISerialize Members

        public void Serialize(BinaryWriter writer)
        {
            // Writing the version first lets Deserialize pick the layout; with Version fixed, the
            // switch then dispatches to SerializeVer19.
            writer.Write(Version);
            switch (Version)
            {
                case 1:
                    SerializeVer1(writer);
                    break;
                case 2:
                    SerializeVer2(writer);
                    break;
                case 3:
                    SerializeVer3(writer);
                    break;
                case 4:
                    SerializeVer4(writer);
                    break;
                case 5:
                    SerializeVer5(writer);
                    break;
                case 6:
                    SerializeVer6(writer);
                    break;
                case 7:
                    SerializeVer7(writer);
                    break;
                case 8:
                    SerializeVer8(writer);
                    break;
                case 9:
                    SerializeVer9(writer);
                    break;
                case 10:
                    SerializeVer10(writer);
                    break;
                case 11:
                    SerializeVer11(writer);
                    break;
                case 12:
                    SerializeVer12(writer);
                    break;
                case 13:
                    SerializeVer13(writer);
                    break;
                case 14:
                    SerializeVer14(writer);
                    break;
                case 15:
                    SerializeVer15(writer);
                    break;
                case 16:
                    SerializeVer16(writer);
                    break;
                case 17:
                    SerializeVer17(writer);
                    break;
                case 18:
                    SerializeVer18(writer);
                    break;
                case 19:
                    SerializeVer19(writer);
                    break;
                default:
                    throw new Utilities.SerializeVersionNotFound(Version);
            }
        }

        /// <summary>
        /// The version-1 layout is the grid size followed by the native technique as an int. Every
        /// later version except 5 calls its predecessor and then appends, so the field order on
        /// disk follows the call order.
        /// </summary>
        private void SerializeVer1(BinaryWriter writer)
        {
            writer.Write(this.platformGridSize);
            writer.Write((int)this.InterpolationTechnique);
        }

        private void SerializeVer2(BinaryWriter writer)
        {
            SerializeVer1(writer);
            writer.Write(this.MaxGradientAllowed);
        }

        private void SerializeVer3(BinaryWriter writer)
        {
            SerializeVer2(writer);
            // Two zero ints hold their place in the layout; DeserializeVer3 and DeserializeVer5
            // read them and throw them away.
            writer.Write(0);
            writer.Write(0);
        }

        private void SerializeVer4(BinaryWriter writer)
        {
            SerializeVer3(writer);
            writer.Write(this.EnableAutoSlope);
        }

        /// <summary>
        /// Restarts the layout so the grid-size type comes first, then repeats the version-4 fields
        /// in the same order, including the two zero placeholders.
        /// </summary>
        private void SerializeVer5(BinaryWriter writer)
        {
            writer.Write((int)this.platformGridSizeType);
            writer.Write(this.platformGridSize);
            writer.Write((int)this.InterpolationTechnique);
            writer.Write(this.MaxGradientAllowed);
            writer.Write(0);
            writer.Write(0);
            writer.Write(this.EnableAutoSlope);
        }

        private void SerializeVer6(BinaryWriter writer)
        {
            SerializeVer5(writer);

            writer.Write((int)this.MeshMethod);
            writer.Write(this.MeshSize);

        }

        private void SerializeVer7(BinaryWriter writer)
        {
            SerializeVer6(writer);
            writer.Write(ContourInterval);
        }

        /// <summary>
        /// Adds nothing on disk; version 8 differs from 7 only in how DeserializeVer8 reads the
        /// technique.
        /// </summary>
        private void SerializeVer8(BinaryWriter writer)
        {
            SerializeVer7(writer);
        }

        private void SerializeVer9(BinaryWriter writer)
        {
            SerializeVer8(writer);
            writer.Write(MaximumZLevel);
            writer.Write(MinimumZLevel);
        }

        private void SerializeVer10(BinaryWriter writer)
        {
            SerializeVer9(writer);
            writer.Write((int)this.PlatformMark);
        }

        private void SerializeVer11(BinaryWriter writer)
        {
            SerializeVer10(writer);
            writer.Write(this.MaxSurveyorPoints);
        }

        private void SerializeVer12(BinaryWriter writer)
        {
            SerializeVer11(writer);
            // Writes the raw field, so the value is saved exactly as held, without the getter's
            // guard running.
            writer.Write(pixelSize);
        }

        private void SerializeVer13(BinaryWriter writer)
        {
            SerializeVer12(writer);
            // RayIntervals is already a double, so the cast leaves the eight bytes written
            // unchanged.
            writer.Write((double)this.RayIntervals);
        }

        private void SerializeVer14(BinaryWriter writer)
        {
            SerializeVer13(writer);
            writer.Write((int)CutFillMethod);
        }

        private void SerializeVer15(BinaryWriter writer)
        {
            SerializeVer14(writer);
            writer.Write(this.MeshElementSize);
        }

        private void SerializeVer16(BinaryWriter writer)
        {
            SerializeVer15(writer);
            writer.Write((int)this.OglArea);
        }

        private void SerializeVer17(BinaryWriter writer)
        {
            SerializeVer16(writer);
            writer.Write(this.MaxContourInterval);
        }

        private void SerializeVer18(BinaryWriter writer)
        {
            SerializeVer17(writer);
            // Engine and CGAPI technique go out as ints; DeserializeVer18 reads the engine back
            // but discards it.
            writer.Write((int)EngineType);
            writer.Write((int)InterpolationTechniqueCGAPI);
        }

        private void SerializeVer19(BinaryWriter writer)
        {
            // The full version-19 order is: grid type, grid size, technique, max gradient, two
            // zero ints, auto slope, mesh method, mesh size, contour interval, max Z, min Z,
            // platform mark, max surveyor points, pixel size, ray intervals, cut/fill method, mesh
            // element size, OGL area, max contour interval, engine, CGAPI technique, then the
            // centralize flag.
            SerializeVer18(writer);
            writer.Write(CentralizeJointInSlopes);
        }

        /// <summary>
        /// Reads the version int, then the matching layout. Settings absent from an older layout
        /// keep whatever this instance already holds, such as the LoadDefaults values of a newly
        /// constructed object. An unknown version throws SerializeVersionNotFound.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                case 4:
                    DeserializeVer4(reader);
                    break;

                case 5:
                    DeserializeVer5(reader);
                    break;

                case 6:
                    DeserializeVer6(reader);
                    break;

                case 7:
                    DeserializeVer7(reader);
                    break;

                case 8:
                    DeserializeVer8(reader);
                    break;
                case 9:
                    DeserializeVer9(reader);
                    break;
                case 10:
                    DeserializeVer10(reader);
                    break;
                case 11:
                    DeserializeVer11(reader);
                    break;
                case 12:
                    DeserializeVer12(reader);
                    break;
                case 13:
                    DeserializeVer13(reader);
                    break;
                case 14:
                    DeserializeVer14(reader);
                    break;
                case 15:
                    DeserializeVer15(reader);
                    break;
                case 16:
                    DeserializeVer16(reader);
                    break;
                case 17:
                    DeserializeVer17(reader);
                    break;
                case 18:
                    DeserializeVer18(reader);
                    break;
                case 19:
                    DeserializeVer19(reader);
                    break;
                default:
                    throw new Utilities.SerializeVersionNotFound(ver);
            }

        }

        private void DeserializeVer1(BinaryReader reader)
        {
            this.platformGridSize = reader.ReadInt32();
            int techniqueValue = reader.ReadInt32();

            // Remaps stored technique codes to the enum's current order: 0 becomes 1, 1 becomes 2,
            // 2 becomes 0, and any other code is cast unchanged. For example, a stored 2 loads as
            // 0.
            if (techniqueValue == 0 || techniqueValue == 1)
                techniqueValue++;
            else if (techniqueValue == 2)
                techniqueValue = 0;
            this.InterpolationTechnique = (InterpolationTechnique)techniqueValue;
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            MaxGradientAllowed = reader.ReadDouble();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            reader.ReadInt32();
            reader.ReadInt32();
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);
            EnableAutoSlope = reader.ReadBoolean();
        }

        /// <summary>
        /// Mirrors SerializeVer5's reordered layout instead of chaining to DeserializeVer4, because
        /// the grid-size type now comes first. Writing the field directly keeps the stored grid
        /// size rather than deriving it from the enum.
        /// </summary>
        private void DeserializeVer5(BinaryReader reader)
        {
            //5
            platformGridSizeType = (PlatformGridSizeEnum)reader.ReadInt32();

            //1
            this.platformGridSize = reader.ReadInt32();
            int techniqueValue = reader.ReadInt32();

            // The same remap as in DeserializeVer1. It also covers versions 6 and 7, because
            // DeserializeVer6 and DeserializeVer7 chain back to this method.
            if (techniqueValue == 0 || techniqueValue == 1)
                techniqueValue++;
            else if (techniqueValue == 2)
                techniqueValue = 0;
            this.InterpolationTechnique = (InterpolationTechnique)techniqueValue;

            //2
            MaxGradientAllowed = reader.ReadDouble();

            //3
            reader.ReadInt32();

            //3
            reader.ReadInt32();

            //4
            EnableAutoSlope = reader.ReadBoolean();
        }

        private void DeserializeVer6(BinaryReader reader)
        {
            DeserializeVer5(reader);

            MeshMethod = (MeshingMethod)reader.ReadInt32();
            MeshSize = reader.ReadDouble();
        }

        private void DeserializeVer7(BinaryReader reader)
        {
            DeserializeVer6(reader);
            ContourInterval = reader.ReadDouble();
        }

        /// <summary>
        /// Re-reads the version-7 layout in full instead of chaining. From version 8 on, the
        /// technique code is read as stored and is not remapped.
        /// </summary>
        private void DeserializeVer8(BinaryReader reader)
        {
            //5
            platformGridSizeType = (PlatformGridSizeEnum)reader.ReadInt32();

            //1
            this.platformGridSize = reader.ReadInt32();

            // The stored code is cast directly, with no remap as in DeserializeVer5.
            this.InterpolationTechnique = (InterpolationTechnique)reader.ReadInt32();

            //2
            MaxGradientAllowed = reader.ReadDouble();

            //3
            reader.ReadInt32();

            //3
            reader.ReadInt32();

            //4
            EnableAutoSlope = reader.ReadBoolean();

            //6
            MeshMethod = (MeshingMethod)reader.ReadInt32();
            MeshSize = reader.ReadDouble();

            //7
            ContourInterval = reader.ReadDouble();
        }
        /// <summary>
        /// Every version from 9 on chains back to this method, so none of them remap the technique.
        /// </summary>
        private void DeserializeVer9(BinaryReader reader)
        {
            DeserializeVer8(reader);

            MaximumZLevel = reader.ReadDouble();
            MinimumZLevel = reader.ReadDouble();
        }

        private void DeserializeVer10(BinaryReader reader)
        {
            DeserializeVer9(reader);

            PlatformMark = (PlatformMarkEnum)reader.ReadInt32();
        }

        private void DeserializeVer11(BinaryReader reader)
        {
            DeserializeVer10(reader);
            MaxSurveyorPoints = reader.ReadInt32();
        }

        private void DeserializeVer12(BinaryReader reader)
        {
            DeserializeVer11(reader);
            // Goes to the field and skips the setter; the PixelSize getter applies the
            // positive-value guard on first read.
            pixelSize = reader.ReadDouble();
        }

        private void DeserializeVer13(BinaryReader reader)
        {
            DeserializeVer12(reader);
            RayIntervals = (double)reader.ReadDouble();
        }

        private void DeserializeVer14(BinaryReader reader)
        {
            DeserializeVer13(reader);
            CutFillMethod = (CutFillMethod)reader.ReadInt32();
        }

        private void DeserializeVer15(BinaryReader reader)
        {
            DeserializeVer14(reader);
            MeshElementSize = reader.ReadInt32();
        }

        private void DeserializeVer16(BinaryReader reader)
        {
            DeserializeVer15(reader);
            OglArea = (OglArea)reader.ReadInt32();
        }

        private void DeserializeVer17(BinaryReader reader)
        {
            DeserializeVer16(reader);
            MaxContourInterval = reader.ReadInt32();
        }

        private void DeserializeVer18(BinaryReader reader)
        {
            DeserializeVer17(reader);
            // The stored engine value is read only to advance the stream; Native is forced on the
            // next line instead.
            reader.ReadInt32();
            // Goes through the property, so if the engine was not already Native,
            // InterpolationTechniqueCGAPI is recomputed from InterpolationTechnique here. The next
            // line then overwrites it with the stored value, so the stored CGAPI technique wins.
            EngineType = EngineEnum.Native;
            InterpolationTechniqueCGAPI = (InterpolationTechniqueCGAPI)reader.ReadInt32();
        }

        private void DeserializeVer19(BinaryReader reader)
        {
            DeserializeVer18(reader);
            // Only version 19 carries this flag; older layouts leave the current value in place.
            CentralizeJointInSlopes = reader.ReadBoolean();
        }

        #endregion

        public void CopyTo(Analysis target)
        {
            // Passes this instance as the source and target as the destination to Copy.CopyObject;
            // CopyFrom makes the same call with the roles swapped.
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(Analysis source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
