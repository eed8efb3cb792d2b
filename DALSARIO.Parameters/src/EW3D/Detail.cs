/*
 * Holds the EW3D drawing settings for cut sections, the 3D view and output, shows them in a
 * property grid through the attributes on each property, and stores them in a versioned binary
 * layout. The constructor calls LoadDefaults, which fills every layer dictionary and scalar and
 * normalizes the text layers against the two scales. The scale setters repeat that normalization
 * whenever a scale changes. Serialize writes the version number and then that version's layout,
 * with each SerializeVerN writing the previous layout before its own fields, and each
 * DeserializeVerN mirrors that chain field for field. Layer dictionaries read from a stream are
 * passed to ReplaceWithNewLayers together with the dictionaries already in place, rather than
 * being assigned.
 */
using DALSARIO.Parameters.Detailing;
using DALSARIO.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;

using System.Windows.Forms;

namespace DALSARIO.Parameters.EW3D
{
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Detail : BaseDetailParameters<TextLayerEnum, LineLayerEnum>
    {
        /// <summary>
        /// Backing field for HorizontalScale, a drawing factor where 0.002 means 1 : 500.
        /// LoadDefaults and DeserializeVer1 write it directly, which skips the text normalization
        /// that the property setter performs.
        /// </summary>
        double horizonatalScale;
        /// <summary>
        /// Backing field for VerticalScale, with the same factor meaning as the horizontal one. It
        /// is also written directly by LoadDefaults and DeserializeVer1, bypassing normalization.
        /// </summary>
        double verticalScale;

        /// <summary>
        /// Layout version written by Serialize. Because it always returns 16, Serialize always
        /// writes the Ver16 layout. Raising it needs a new SerializeVerN and DeserializeVerN pair
        /// plus a case in both switches.
        /// </summary>
        internal int Version { get { return 16; } } 

        public Detail()
        {
            LoadDefaults();
            // LoadDefaults runs before CustomColors is created. CustomColors must be non-null by
            // the time Serialize or Deserialize reaches the Ver14 step, which calls into it
            // directly.
            CustomColors = new CustomColors();
         }

        /// <summary>
        /// Resets every setting this class owns, building each layer dictionary as a new instance.
        /// Any reference held to an old dictionary therefore no longer reflects this object after a
        /// reset.
        /// </summary>
        public override void LoadDefaults()
        {
            //General
           
            ValueDisplay = 2;
            // The scales go to the fields rather than through the properties, so the setters do
            // not normalize the old TextLayers. The defaults are 0.002 (1 : 500) horizontally and
            // 0.004 (1 : 250) vertically, following the example in the property descriptions.
            horizonatalScale = 0.002;
            verticalScale = 0.004;
            // With AutoDatum true, Update marks DatumLevel read-only, so the default 30 is shown
            // but cannot be edited until AutoDatum is turned off.
            AutoDatum = true;
            DatumLevel = 30;
            // A SplitLevel of zero turns off the repeated elevation marks, as the property's
            // description states.
            SplitLevel = 0;

            LineLayers = LineLayerDefaults();

            TextLayers = TextLayerDefaults();
            // Normalization runs once here, after the new text layers exist and both scales are
            // set. The fresh default heights are therefore handed to NormalizeText with 0.002 and
            // 0.004.
            TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizonatalScale, VerticalScale);

            DetailSolidLayers = SolidLayerDefaults();
            DetailSolid3DLayers = Solid3DLayerDefaults();
            // Default label order for the cut section is datum, existing, proposed, then distance.
            // The list is written and read as a count followed by each label's int value.
            CutSectionLabelOrder = new List<CutSectionLabel>
            {
                CutSectionLabel.Datum,CutSectionLabel.Existing,CutSectionLabel.Proposed,CutSectionLabel.Distance
            };

            Draw2DSlopeExtension = false;
            Draw3DSlopeExtension = false;

            SlopePattern = SlopeSymbolType.Arc;
            // These ARGB values are pure blue and the pink (255, 192, 203) that the CutArea and
            // FillArea contour layers also use by default.
            CutSlopeColour = Color.FromArgb(0, 0, 255);
            FillSlopeColour = Color.FromArgb(255, 192, 203);
            SlopeInColor = Color.Orange;

            DetailCutFillContourLayers = CutFillContourLayerDefaults();

            // DisplayDecimalPlaces (Output) defaults to 3, separately from ValueDisplay (Cut
            // Section), which defaults to 2.
            DisplayDecimalPlaces = 3;
        }

        /// <summary>
        /// Builds a new dictionary on each call, so two Detail objects never share layer instances.
        /// Every entry starts visible: the six kinds from Terrain to SubPlatform are forest green,
        /// contour lines are blue and ponds are deep sky blue.
        /// </summary>
        static Dictionary<StructureLayerEnum, DetailSolid3DLayer> Solid3DLayerDefaults()
        {
            return new Dictionary<StructureLayerEnum, DetailSolid3DLayer>()
            {
                { StructureLayerEnum.Terrain, new DetailSolid3DLayer(){ Name = Utilities.Utils.EnumUtils.Name(StructureLayerEnum.Terrain), PenSystemColor = Color.ForestGreen,  IsVisible = true } },
                { StructureLayerEnum.Road, new DetailSolid3DLayer(){ Name = "Road" , PenSystemColor = Color.ForestGreen,  IsVisible = true } },
                { StructureLayerEnum.ResidentialArea, new DetailSolid3DLayer(){ Name = "ResidentialArea", PenSystemColor = Color.ForestGreen,  IsVisible = true } },
                { StructureLayerEnum.Others, new DetailSolid3DLayer(){ Name = "Others", PenSystemColor = Color.ForestGreen,  IsVisible = true} },
                { StructureLayerEnum.Wall, new DetailSolid3DLayer(){ Name = "Wall", PenSystemColor = Color.ForestGreen,  IsVisible = true } },
                { StructureLayerEnum.SubPlatform, new DetailSolid3DLayer(){ Name = "SubPlatform", PenSystemColor = Color.ForestGreen,  IsVisible = true } },
                { StructureLayerEnum.ContourLines, new DetailSolid3DLayer(){ Name = "ContourLines",   PenSystemColor = Color.Blue ,  IsVisible = true } },
                { StructureLayerEnum.Pond, new DetailSolid3DLayer(){ Name = "Pond",   PenSystemColor = Color.DeepSkyBlue ,  IsVisible = true } }
            };
         }

        /// <summary>
        /// Builds a new dictionary on each call. Hatch scale follows the pattern: every ZIGZAG
        /// layer uses 100 and every SOLID layer uses 1.
        /// </summary>
        static Dictionary<SolidLayerEnum, DetailSolidLayer> SolidLayerDefaults()
        {
            return new Dictionary<SolidLayerEnum, DetailSolidLayer>()
            {
                { SolidLayerEnum.Cut, new DetailSolidLayer(){ Name = "Cut", PenSystemColor = Color.Blue, HatchPattern = SolidEnum.HatchPattern.ZIGZAG, HatchScale = 100 } },
                { SolidLayerEnum.Fill, new DetailSolidLayer(){ Name = "Fill", PenSystemColor = Color.Pink, HatchPattern = SolidEnum.HatchPattern.ZIGZAG, HatchScale = 100 }},
                { SolidLayerEnum.Subgrade, new DetailSolidLayer(){ Name = "Subgrade" , PenSystemColor = Color.Yellow, HatchPattern = SolidEnum.HatchPattern.SOLID, HatchScale = 1 } },
                { SolidLayerEnum.TopSoil, new DetailSolidLayer(){ Name = "Top Soil" , PenSystemColor = Color.Cyan,  HatchPattern =  SolidEnum.HatchPattern.SOLID, HatchScale = 1 } },
                // The cut-section drawers hatch cut and fill areas, earthworks and the ground
                // behind and under walls on these layers; a wall's own hatch scale is multiplied
                // by the backfill or foundation scale.
                { SolidLayerEnum.LocalHatchFill1, new DetailSolidLayer(){ Name = "Cut Area", PenSystemColor = Color.Blue, HatchPattern = SolidEnum.HatchPattern.ZIGZAG, HatchScale = 100 } },
                { SolidLayerEnum.LocalHatchFill2, new DetailSolidLayer(){ Name = "Fill Area", PenSystemColor = Color.Pink, HatchPattern = SolidEnum.HatchPattern.ZIGZAG, HatchScale = 100 } },
                { SolidLayerEnum.Earthworks, new DetailSolidLayer(){ Name = "Earthworks", PenSystemColor = Color.Yellow, HatchPattern = SolidEnum.HatchPattern.SOLID, HatchScale = 1 } },
                { SolidLayerEnum.Backfill, new DetailSolidLayer(){ Name = "Backfill", PenSystemColor = Color.Gray, HatchPattern = SolidEnum.HatchPattern.SOLID, HatchScale = 1 } },
                { SolidLayerEnum.WallFoundation, new DetailSolidLayer(){ Name = "Wall Foundation", PenSystemColor = Color.Gray, HatchPattern = SolidEnum.HatchPattern.SOLID, HatchScale = 1 } }
            };
        }

        /// <summary>
        /// Builds a new dictionary with all nineteen line layers visible. The first eleven take
        /// literal display names and the cut-section ones take nameof of their key, except the
        /// last, whose display name is the literal ComputedGround.
        /// </summary>
        static Dictionary<LineLayerEnum, DetailLineLayer> LineLayerDefaults()
        {
            return new Dictionary<LineLayerEnum, DetailLineLayer>()
            {
                { LineLayerEnum.Platform, new DetailLineLayer(){ Name = "Platform", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Red } },
                { LineLayerEnum.Terrain, new DetailLineLayer(){ Name = "Terrain", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.DASHEDX2, PenSystemColor = Color.LightGray } },
                { LineLayerEnum.Dot, new DetailLineLayer(){  Name = "Dot", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.DASHEDX2, PenSystemColor = Color.BlueViolet } },
                { LineLayerEnum.Table, new DetailLineLayer(){ Name = "Table", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Green } },
                { LineLayerEnum.Boundary, new DetailLineLayer(){ Name = "Boundary", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Yellow} },
                { LineLayerEnum.TickMark, new DetailLineLayer(){ Name = "TickMark", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Green} },
                { LineLayerEnum.Drainage, new DetailLineLayer(){ Name = "Drainage", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Aqua} },
                { LineLayerEnum.Kerb, new DetailLineLayer(){ Name = "Kerb", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.DarkGray} },
                { LineLayerEnum.Earthworks, new DetailLineLayer(){ Name = "Earthworks", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Yellow} },
                { LineLayerEnum.Ogl, new DetailLineLayer(){ Name = "OGL", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Cyan} },
                { LineLayerEnum.Dimension, new DetailLineLayer(){ Name = "Dimension", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Cyan} },
                // Lines of the cut-section drawers: area bounds, outlines, the table's legend and
                // paths, label frames and the computed ground line.
                { LineLayerEnum.CutSectionFillAreaBound, new DetailLineLayer(){ Name = nameof(LineLayerEnum.CutSectionFillAreaBound), IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.DASHEDX2, PenSystemColor = Color.BlueViolet} },
                { LineLayerEnum.EarthworksOutline, new DetailLineLayer(){ Name = nameof(LineLayerEnum.EarthworksOutline), IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Yellow} },
                { LineLayerEnum.HaulPath, new DetailLineLayer(){ Name = nameof(LineLayerEnum.HaulPath), IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Green} },
                { LineLayerEnum.HeightIndicatorGrid, new DetailLineLayer(){ Name = nameof(LineLayerEnum.HeightIndicatorGrid), IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Green} },
                { LineLayerEnum.LegendBox, new DetailLineLayer(){ Name = nameof(LineLayerEnum.LegendBox), IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Green} },
                { LineLayerEnum.LiPath, new DetailLineLayer(){ Name = nameof(LineLayerEnum.LiPath), IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Green} },
                { LineLayerEnum.TextBorderLine, new DetailLineLayer(){ Name = nameof(LineLayerEnum.TextBorderLine), IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.Solid, PenSystemColor = Color.Green} },
                { LineLayerEnum.计算地面线, new DetailLineLayer(){ Name = "ComputedGround", IsVisible = true, PenStyleType = LineEnum.PenStyleConstant.DASHEDX2, PenSystemColor = Color.LightGray} }
            };
        }


        /// <summary>
        /// These heights and justifications are what NormalizeText receives together with the two
        /// scales. Every layer is visible except Gradient. The Cut and Fill keys display as
        /// CutLegend and FillLegend, and layers that set no justification keep DetailTextLayer's
        /// own values.
        /// </summary>
        static Dictionary<TextLayerEnum, DetailTextLayer> TextLayerDefaults()
        {
            return new Dictionary<TextLayerEnum, DetailTextLayer>()
            {
                { TextLayerEnum.TableText, new DetailTextLayer(){ Name = nameof(TextLayerEnum.TableText) , PenSystemColor = Color.Green, IsVisible = true, TextHeight = 380.0, VerticalJustified =TextEnum.ConstVerJust.VdTextVerBaseLine ,HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft } },
                { TextLayerEnum.Title, new DetailTextLayer(){ Name = nameof(TextLayerEnum.Title),PenSystemColor = Color.Chocolate, IsVisible = true, TextHeight = 2000, VerticalJustified = TextEnum.ConstVerJust.VdTextVerTop, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft , TextLineFlags = TextEnum.TextLineFlags.UnderLine } },
                { TextLayerEnum.WarningMsg, new DetailTextLayer(){ Name = nameof(TextLayerEnum.WarningMsg), PenSystemColor = Color.Red, IsVisible = true, TextHeight = 800 } },
                { TextLayerEnum.TableLabel, new DetailTextLayer(){ Name = nameof(TextLayerEnum.TableLabel), PenSystemColor = Color.Green, IsVisible = true, TextHeight = 600, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBottom } },
                { TextLayerEnum.Cut, new DetailTextLayer(){ Name = "CutLegend", PenSystemColor = Color.DarkCyan, IsVisible = true, TextHeight = 800.0, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft } },
                { TextLayerEnum.Fill, new DetailTextLayer(){ Name = "FillLegend", PenSystemColor = Color.DarkOrange, IsVisible = true, TextHeight = 800.0, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft } },
                { TextLayerEnum.ScaleTxt, new DetailTextLayer(){ Name = nameof(TextLayerEnum.ScaleTxt), PenSystemColor = Color.Green, IsVisible = true, TextHeight = 600, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, VerticalJustified = TextEnum.ConstVerJust.VdTextVerTop }},
                { TextLayerEnum.LegendLayout, new DetailTextLayer(){ Name = nameof(TextLayerEnum.LegendLayout), PenSystemColor = Color.Green, IsVisible = true, TextHeight = 200, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft, VerticalJustified = TextEnum.ConstVerJust.VdTextVerTop } },
                { TextLayerEnum.Axis, new DetailTextLayer(){ Name = nameof(TextLayerEnum.Axis), PenSystemColor = Color.Green, IsVisible = true, TextHeight = 700, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorRight, VerticalJustified = TextEnum.ConstVerJust.VdTextVerCen } },
                { TextLayerEnum.Gradient, new DetailTextLayer(){ Name = nameof(TextLayerEnum.Gradient), PenSystemColor = Color.Green, IsVisible = false, TextHeight = 300, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorCenter, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBottom } },
                { TextLayerEnum.Dimension, new DetailTextLayer(){ Name = nameof(TextLayerEnum.Dimension), PenSystemColor = Color.Cyan, IsVisible = true, TextHeight = 280, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorCenter,VerticalJustified = TextEnum.ConstVerJust.VdTextVerBottom } },
                { TextLayerEnum.Platform, new DetailTextLayer(){ Name = nameof(TextLayerEnum.Platform), PenSystemColor = Color.Red, IsVisible = true, TextHeight = 300 } },
                { TextLayerEnum.TopSoil, new DetailTextLayer(){ Name = nameof(TextLayerEnum.TopSoil), PenSystemColor = Color.Cyan, IsVisible = true, TextHeight = 800.0, VerticalJustified = TextEnum.ConstVerJust.VdTextVerBaseLine, HorizontalJustified = TextEnum.ConstHorJust.VdTextHorLeft } },
                // Texts of the cut-section drawers: area labels, titles, legends and levels.
                { TextLayerEnum.CutFillArea, new DetailTextLayer(){ Name = nameof(TextLayerEnum.CutFillArea), PenSystemColor = Color.DarkCyan, IsVisible = true, TextHeight = 300 } },
                { TextLayerEnum.DimensionPlatform, new DetailTextLayer(){ Name = nameof(TextLayerEnum.DimensionPlatform), PenSystemColor = Color.Cyan, IsVisible = true, TextHeight = 280 } },
                { TextLayerEnum.FillAreaLabel, new DetailTextLayer(){ Name = nameof(TextLayerEnum.FillAreaLabel), PenSystemColor = Color.DarkOrange, IsVisible = true, TextHeight = 300 } },
                { TextLayerEnum.LegendText, new DetailTextLayer(){ Name = nameof(TextLayerEnum.LegendText), PenSystemColor = Color.Green, IsVisible = true, TextHeight = 380 } },
                { TextLayerEnum.PairLabel, new DetailTextLayer(){ Name = nameof(TextLayerEnum.PairLabel), PenSystemColor = Color.Green, IsVisible = true, TextHeight = 300 } },
                { TextLayerEnum.PlatformSlope, new DetailTextLayer(){ Name = nameof(TextLayerEnum.PlatformSlope), PenSystemColor = Color.Red, IsVisible = true, TextHeight = 300 } },
                { TextLayerEnum.SectionTitle, new DetailTextLayer(){ Name = nameof(TextLayerEnum.SectionTitle), PenSystemColor = Color.Chocolate, IsVisible = true, TextHeight = 1000 } },
                { TextLayerEnum.Text, new DetailTextLayer(){ Name = nameof(TextLayerEnum.Text), PenSystemColor = Color.Green, IsVisible = true, TextHeight = 300 } },
                { TextLayerEnum.TextLevel, new DetailTextLayer(){ Name = nameof(TextLayerEnum.TextLevel), PenSystemColor = Color.Green, IsVisible = true, TextHeight = 300 } },
                { TextLayerEnum.TopSoilArea, new DetailTextLayer(){ Name = nameof(TextLayerEnum.TopSoilArea), PenSystemColor = Color.Cyan, IsVisible = true, TextHeight = 300 } }
            };
        }

        /// <summary>
        /// Names come from each key's ToString, so renaming an enum member changes the default
        /// layer name. Only CutHeight, FillDepth, PlatformMark and Mesh set a text height (1000,
        /// 1000, 2000 and 500).
        /// </summary>
        static Dictionary<CutFillContourLayers, DetailCutFillContour> CutFillContourLayerDefaults()
        {
            return new Dictionary<CutFillContourLayers, DetailCutFillContour>()
            {
                { CutFillContourLayers.CutArea, new DetailCutFillContour(){ Name = CutFillContourLayers.CutArea.ToString(), PenSystemColor = Color.FromArgb(0, 0, 255) } },
                { CutFillContourLayers.CutFillGrid, new DetailCutFillContour(){ Name = CutFillContourLayers.CutFillGrid.ToString(), PenSystemColor = Color.White } },
                { CutFillContourLayers.CutHeight, new DetailCutFillContour(){ Name = CutFillContourLayers.CutHeight.ToString(), PenSystemColor = Color.White, TextHeight = 1000 } },
                { CutFillContourLayers.FillArea, new DetailCutFillContour(){ Name = CutFillContourLayers.FillArea.ToString(), PenSystemColor = Color.FromArgb(255, 192, 203) } },
                { CutFillContourLayers.FillDepth, new DetailCutFillContour(){ Name = CutFillContourLayers.FillDepth.ToString(), PenSystemColor = Color.White, TextHeight = 1000 } },
                { CutFillContourLayers.PlatformCutFill, new DetailCutFillContour(){ Name = CutFillContourLayers.PlatformCutFill.ToString(), PenSystemColor = Color.White} },
                { CutFillContourLayers.PlatformMark, new DetailCutFillContour(){ Name = CutFillContourLayers.PlatformMark.ToString(), PenSystemColor = Color.White, TextHeight=2000 } },
                { CutFillContourLayers.Boundary, new DetailCutFillContour(){ Name = CutFillContourLayers.Boundary.ToString(), PenSystemColor = Color.White } },
                { CutFillContourLayers.CutAreaBoundaryLine, new DetailCutFillContour(){ Name = CutFillContourLayers.CutAreaBoundaryLine.ToString(), PenSystemColor = Color.Red } },
                { CutFillContourLayers.FillAreaBoundaryLine, new DetailCutFillContour(){ Name = CutFillContourLayers.FillAreaBoundaryLine.ToString(), PenSystemColor = Color.Azure } },
                { CutFillContourLayers.Mesh, new DetailCutFillContour(){ Name = CutFillContourLayers.Mesh.ToString(), PenSystemColor = Color.White, TextHeight = 500 } }
            };
        }

        /// <summary>
        /// Hidden from the grid. Unlike the two dictionaries below it has a public setter, but
        /// DeserializeVer5 still works on the instance already held here rather than assigning a
        /// new one.
        /// </summary>
        [Browsable(false)]
        public Dictionary<SolidLayerEnum, DetailSolidLayer> DetailSolidLayers { get; set; }

        /// <summary>
        /// The private setter means only LoadDefaults replaces this dictionary. DeserializeVer7
        /// hands the stored entries to ReplaceWithNewLayers together with this instance.
        /// </summary>
        [Browsable(false)]
        public Dictionary<StructureLayerEnum, DetailSolid3DLayer> DetailSolid3DLayers { get; private set; }

        /// <summary>
        /// The private setter means only LoadDefaults replaces this dictionary. DeserializeVer13
        /// passes the stored entries to ReplaceWithNewLayers along with this instance.
        /// </summary>
        [Browsable(false)]
        public Dictionary<CutFillContourLayers, DetailCutFillContour> DetailCutFillContourLayers { get; private set; }

        /// <summary>
        /// Shown as Number of Decimal Places under Cut Section. It enters the stored layout in Ver6
        /// and defaults to 2.
        /// </summary>
        [Browsable(true)]
        [Category("Cut Section")]
        [DisplayName("Number of Decimal Places")]
        [PropertyOrder(0)]
        [Description("")]
        public override int ValueDisplay { get; set; }

        /// <summary>
        /// Hidden alias that forwards both ways to HorizontalScale, so assigning it also normalizes
        /// the text layers. DeserializeVer3 and the normalization calls use this spelling.
        /// </summary>
        [Browsable(false)]
        public double HorizonatalScale
        {
            get { return HorizontalScale; }
            set { HorizontalScale = value; }
        }

        /// <summary>
        /// The value is the drawing factor, not the ratio's denominator: 1 : 1000 is entered as
        /// 0.001 and 1 : 500 as 0.002.
        /// </summary>
        [Browsable(true)]
        [Category("Cut Section")]
        [DisplayName("Horizontal Scale (x : 1)")]
        [PropertyOrder(1)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        public override double HorizontalScale
        {
            get { return horizonatalScale; }
            // TextLayers must be non-null here, because every assignment renormalizes it using the
            // vertical scale as it currently stands. When both scales change, as in
            // DeserializeVer3, this first call sees the old vertical value and the vertical
            // setter's call then sees both new ones.
            set
            {
                horizonatalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizonatalScale, VerticalScale);
            }
        }

        [Browsable(true)]
        [Category("Cut Section")]
        [DisplayName("Vertical Scale (x : 1)")]
        [PropertyOrder(2)]
        [Description("Example 1 : 1000 = 0.001 : 1 or 1 : 500 = 0.002 : 1")]
        public override double VerticalScale
        {
            get { return verticalScale; }
            // Like the horizontal setter, every assignment renormalizes TextLayers, here with the
            // horizontal scale as it currently stands.
            set
            {
                verticalScale = value;
                TextDetailLayerUpdate<TextLayerEnum>.NormalizeText(TextLayers, HorizonatalScale, VerticalScale);
            }
        }

        /// <summary>
        /// When true, Update makes DatumLevel read-only. Both properties name Update through their
        /// PropertyAttributesProvider attribute.
        /// </summary>
        [Browsable(true)]
        [Category("Cut Section")]
        [DisplayName("Auto Datum")]
        [PropertyOrder(3)]
        [Description("Auto datum")]
        [TypeConverter(typeof(Converter.YesNoConverter))]
        [PropertyAttributesProvider("Update")]
        public override bool AutoDatum { get; set; }

        [Browsable(true)]
        [Category("Cut Section")]
        [DisplayName("Datum Level")]
        [PropertyOrder(4)]
        [Description("Datum level in meter")]
        [PropertyAttributesProvider("Update")]
        public override double DatumLevel { get; set; }

        /// <summary>
        /// The getter and setter forward to the base unchanged, so the override only adds the grid
        /// attributes. PropertyOrder 6 places it after Label (5) even though it is declared first.
        /// </summary>
        [Browsable(true)]
        [Category("Cut Section")]
        [DisplayName("Offset Distance (m)")]
        [PropertyOrder(6)]
        [Description("Repetitive distance used to indicate elevation in cut section. To disable this feature, set the value to zero.")]
        public override double SplitLevel
        {
            get { return base.SplitLevel; }
            set { base.SplitLevel = value; }
        }

        /// <summary>
        /// Storage stays in the base class. The grid edits the list with CutSectionLabelEditor and
        /// displays it through CutSectionLabelOrderConverter, and the list order is the order
        /// SerializeVer10 writes.
        /// </summary>
        [Browsable(true)]
        [Category("Cut Section")]
        [DisplayName("Label")]
        [PropertyOrder(5)]
        [Description("Label that will be displayed in the cut section drawing")]
        [TypeConverter(typeof(Editors.CutSectionLabelOrderConverter))]
        [Editor(typeof(Editors.CutSectionLabelEditor), typeof(UITypeEditor))]
        public override List<CutSectionLabel> CutSectionLabelOrder
        {
            get { return base.CutSectionLabelOrder; }
            set { base.CutSectionLabelOrder = value; }
        }

        /// <summary>
        /// This and Draw3DSlopeExtension are stored as two booleans in the Ver11 layout, 2D first.
        /// Both default to false.
        /// </summary>
        [Category("3D View")]
        [DisplayName("Draw Slope Extension in Plan View")]
        [PropertyOrder(4)]
        [Description("A slope connecting between adjacent slopes will be drawn whenever there is a height difference in output form")]
        [TypeConverter(typeof(Converter.YesNoConverter))]
        public bool Draw2DSlopeExtension { get; set; }

        [Category("3D View")]
        [DisplayName("Draw Slope Extension in 3D PL View")]
        [PropertyOrder(5)]
        [Description("A slope connecting between adjacent slopes will be drawn whenever there is a height difference in 3D PL view")]
        [TypeConverter(typeof(Converter.YesNoConverter))]
        public bool Draw3DSlopeExtension { get; set; }

        /// <summary>
        /// LoadDefaults does not set this, so a new object keeps the enum's zero value. It is
        /// stored as an int from Ver15 on.
        /// </summary>
        [Category("Output")]
        [DisplayName("Level at Platform Label")]
        [PropertyOrder(0)]
        [Description("Determine which level(s) to show in output")]
        public PlatformLabel PlatformLevelDisplay { get; set; }

        /// <summary>
        /// Defaults to Arc and is stored as an int in the Ver12 layout, just before the two slope
        /// colours.
        /// </summary>
        [Category("Output")]
        [DisplayName("Slope Pattern")]
        [PropertyOrder(1)]
        [Description("Slope pattern")]
        public SlopeSymbolType SlopePattern { get; set; }

        /// <summary>
        /// Stored as a ColorConverter string in Ver12, cut colour before fill colour. The default
        /// is pure blue.
        /// </summary>
        [Category("Output")]
        [DisplayName("Cut Slope Colour")]
        [PropertyOrder(2)]
        [Description("Cut slope pattern colour")]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTypeConverter))]
        public Color CutSlopeColour { get; set; }


        [Category("Output")]
        [DisplayName("Fill Slope Colour")]
        [PropertyOrder(3)]
        [Description("Fill slope pattern colour")]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTypeConverter))]
        public Color FillSlopeColour { get; set; }

        [Category("Output")]
        [DisplayName("Slope in Colour")]
        [PropertyOrder(4)]
        [Description("Slope in hatch colour")]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTypeConverter))]
        public Color SlopeInColor { get; set; }

       

        /// <summary>
        /// Written last, as the Ver16 addition. PropertyOrder 4 is shared with SlopeInColor in the
        /// Output category.
        /// </summary>
        [Category("Output")]
        [DisplayName("Number of Decimal Places")]
        [PropertyOrder(4)]
        [Description("Decimal places to display")]
        public int DisplayDecimalPlaces { get; set; }
        /// <summary>
        /// Named by the PropertyAttributesProvider attributes on AutoDatum and DatumLevel. For the
        /// DatumLevel entry it copies AutoDatum into IsReadOnly; any other property name leaves
        /// prop untouched.
        /// </summary>
        public void Update(PropertyAttributes prop)
        {
            if (prop.Name == nameof(DatumLevel))
            {
                prop.IsReadOnly = AutoDatum;
            }
        }

        /// <summary>
        /// Hidden from the grid and created in the constructor. From Ver14 on it serializes itself
        /// in the stream, so it must not be null when Serialize or Deserialize reaches that step.
        /// </summary>
        [Browsable(false)]
        public CustomColors CustomColors { get; set; }

        /// <summary>
        /// Writes the version first so Deserialize can pick the matching chain. After that int, the
        /// Ver16 layout is: contour dictionary, base data, horizontal and vertical scale,
        /// AutoDatum, DatumLevel, solid dictionary, ValueDisplay, 3D solid dictionary, SplitLevel,
        /// text dictionary, label count and labels, two slope-extension booleans, SlopePattern, cut
        /// and fill colour strings, CustomColors, PlatformLevelDisplay, DisplayDecimalPlaces.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);

            switch (Version)
            {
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
                default:
                    SerializeVer2(writer);
                    break;
            }
        }

        /// <summary>
        /// Each version method first writes the whole previous layout and then appends its own
        /// fields. A new field therefore belongs at the end of a new version, with a matching read
        /// in the same position.
        /// </summary>
        void SerializeVer16(BinaryWriter writer)
        {
            SerializeVer15(writer);
            writer.Write(DisplayDecimalPlaces);
        }
        void SerializeVer15(BinaryWriter writer)
        {
            SerializeVer14(writer);
            writer.Write((int) PlatformLevelDisplay);
        }
        void SerializeVer14(BinaryWriter writer)
        {
            SerializeVer13(writer);
            CustomColors.Serialize(writer);
        }

        void SerializeVer13(BinaryWriter writer)
        {
            // Unlike the other steps, Ver13 writes its dictionary before the previous layout,
            // which puts the contour layers ahead of the base data. DeserializeVer13 reads in that
            // same order, and the two must stay matched.
            DictSerialization<CutFillContourLayers, DetailCutFillContour>.Serialization(DetailCutFillContourLayers, writer);
            SerializeVer12(writer);
        }

        void SerializeVer12(BinaryWriter writer)
        {
            SerializeVer11(writer);
            // Colours are stored as ColorConverter strings, which DeserializeVer12 turns back into
            // Color values with ConvertFromString.
            var converter = new ColorConverter();
            writer.Write((int) SlopePattern);
            writer.Write(converter.ConvertToString(CutSlopeColour));
            writer.Write(converter.ConvertToString(FillSlopeColour));
        }

        void SerializeVer11(BinaryWriter writer)
        {
            SerializeVer10(writer);
            writer.Write(Draw2DSlopeExtension);
            writer.Write(Draw3DSlopeExtension);
        }

        void SerializeVer10(BinaryWriter writer)
        {
            SerializeVer9(writer);
            // The count goes first so the reader knows how many label ints follow; an empty list
            // writes just 0.
            writer.Write(CutSectionLabelOrder.Count);
            foreach (var label in CutSectionLabelOrder)
            {
                writer.Write((int)label);
            }
        }

        void SerializeVer9(BinaryWriter binaryWriter)
        {
            SerializeVer8(binaryWriter);
            DictSerialization<TextLayerEnum, DetailTextLayer>.Serialization(TextLayers, binaryWriter);
        }

        void SerializeVer8(BinaryWriter binaryWriter)
        {
            SerializeVer7(binaryWriter);
            binaryWriter.Write(SplitLevel);
        }

        void SerializeVer7(BinaryWriter binaryWriter)
        {
            SerializeVer6(binaryWriter);
            DictSerialization<StructureLayerEnum, DetailSolid3DLayer>.Serialization(DetailSolid3DLayers, binaryWriter);
        }

        void SerializeVer6(BinaryWriter binaryWriter)
        {
            SerializeVer5(binaryWriter);
            binaryWriter.Write(ValueDisplay);
        }

        void SerializeVer5(BinaryWriter binaryWriter)
        {
            SerializeVer4(binaryWriter);
            DictSerialization<SolidLayerEnum, DetailSolidLayer>.Serialization(DetailSolidLayers, binaryWriter);
        }

        void SerializeVer4(BinaryWriter writer)
        {
            SerializeVer3(writer);
            writer.Write(AutoDatum);
            writer.Write(DatumLevel);
        }

        void SerializeVer3(BinaryWriter writer)
        {
            // Ver3 is the first layout that includes the base class's own data, written before the
            // two scale doubles.
            base.Serialize(writer);
            writer.Write(horizonatalScale);
            writer.Write(verticalScale);
        }

        /// <summary>
        /// Holds only the two scale doubles, with no base data and none of the later settings.
        /// </summary>
        void SerializeVer2(BinaryWriter writer)
        {
            writer.Write(horizonatalScale);
            writer.Write(verticalScale);
        }
        
        /// <summary>
        /// Reads the version int and dispatches to the matching chain. Versions 1 and 2 read only
        /// the scales, and a stream starting with any other value outside 1 to 16, such as 0 or 17,
        /// throws SerializeVersionNotFound. Settings an older layout lacks keep their current
        /// values, which on a freshly constructed object are the LoadDefaults values.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            //General
            var version = reader.ReadInt32();
            switch (version)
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
                default:
                    throw new SerializeVersionNotFound(version);
            }

        }

        /// <summary>
        /// Each DeserializeVerN runs the previous step first, then reads exactly the fields its
        /// SerializeVerN appended, in the same order and with the same types.
        /// </summary>
        void DeserializeVer16(BinaryReader reader)
        {
            DeserializeVer15(reader);
            DisplayDecimalPlaces = reader.ReadInt32();
        }

        void DeserializeVer15(BinaryReader reader)
        {
            DeserializeVer14(reader);
            PlatformLevelDisplay = (PlatformLabel)reader.ReadInt32();
        }

        void DeserializeVer14(BinaryReader reader)
        {
            DeserializeVer13(reader);
            CustomColors.Deserialize(reader);
        }

        void DeserializeVer13(BinaryReader reader)
        {
            // The contour dictionary is read before DeserializeVer12, matching SerializeVer13. The
            // entries go to ReplaceWithNewLayers with the existing DetailCutFillContourLayers
            // instance rather than being assigned to the property.
            var dictionary = DictSerialization<CutFillContourLayers, DetailCutFillContour>.Deserialization(reader);

            //Easier to Get Develop new Layers
            DictSerialization<CutFillContourLayers, DetailCutFillContour>.ReplaceWithNewLayers(dictionary, DetailCutFillContourLayers);
            DeserializeVer12(reader);
        }

        void DeserializeVer12(BinaryReader reader)
        {
            DeserializeVer11(reader);
            var converter = new ColorConverter();
            // These reads mirror SerializeVer12's order: the pattern's int first, then the cut and
            // the fill colour strings.
            SlopePattern = (SlopeSymbolType)reader.ReadInt32();
            CutSlopeColour = (Color)converter.ConvertFromString(reader.ReadString());
            FillSlopeColour = (Color)converter.ConvertFromString(reader.ReadString());
        }

        void DeserializeVer11(BinaryReader reader)
        {
            DeserializeVer10(reader);
            Draw2DSlopeExtension = reader.ReadBoolean();
            Draw3DSlopeExtension = reader.ReadBoolean();
        }

        void DeserializeVer10(BinaryReader reader)
        {
            DeserializeVer9(reader);
            var count = reader.ReadInt32();
            // A fresh list replaces the default, so the stored order wins even when it has fewer
            // than four labels. A count of zero leaves an empty list.
            CutSectionLabelOrder = new List<CutSectionLabel>();
            for (int i = 0; i < count; i++)
            {
                var label = (CutSectionLabel)reader.ReadInt32();
                CutSectionLabelOrder.Add(label);
            }
        }

        void DeserializeVer9(BinaryReader reader)
        {
            DeserializeVer8(reader);

            // The text dictionary is read only after the scales (Ver3) have already renormalized
            // the layers currently held, so the stored entries are combined with that existing
            // TextLayers instance.
            var dictionary = DictSerialization<TextLayerEnum, DetailTextLayer>.Deserialization(reader);

            //Easier to Get Develop new Layers
            DictSerialization<TextLayerEnum, DetailTextLayer>.ReplaceWithNewLayers(dictionary, TextLayers);
        }

        void DeserializeVer8(BinaryReader reader)
        {
            DeserializeVer7(reader);
            SplitLevel = reader.ReadDouble();
        }

        void DeserializeVer7(BinaryReader reader)
        {
            DeserializeVer6(reader);

            // The stored 3D solid entries are combined with the DetailSolid3DLayers instance this
            // object already holds, not assigned in its place.
            var dictionary = DictSerialization<StructureLayerEnum, DetailSolid3DLayer>.Deserialization(reader);

            //Easier to Get Develop new Layers
            DictSerialization<StructureLayerEnum, DetailSolid3DLayer>.ReplaceWithNewLayers(dictionary, DetailSolid3DLayers);
        }

        void DeserializeVer6(BinaryReader reader)
        {
            DeserializeVer5(reader);
            ValueDisplay = reader.ReadInt32();
        }
        void DeserializeVer5(BinaryReader reader)
        {
            DeserializeVer4(reader);

            // The stored solid entries are combined with the existing DetailSolidLayers instance
            // through ReplaceWithNewLayers.
            var dictionary = DictSerialization<SolidLayerEnum, DetailSolidLayer>.Deserialization(reader);

            //Easier to Get Develop new Layers
            DictSerialization<SolidLayerEnum, DetailSolidLayer>.ReplaceWithNewLayers(dictionary, DetailSolidLayers);
        }

        void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);

            // AutoDatum is read before DatumLevel, matching SerializeVer4's write order.
            AutoDatum = reader.ReadBoolean();
            DatumLevel = reader.ReadDouble();
        }
        void DeserializeVer3(BinaryReader reader)
        {
            // Base data is read before the scales, mirroring SerializeVer3. The scales are set
            // through the properties, so each assignment renormalizes TextLayers.
            base.Deserialize(reader);

            HorizonatalScale = reader.ReadDouble();
            VerticalScale = reader.ReadDouble();
        }

        void DeserializeVer1(BinaryReader reader)
        {
            // Ver1 assigns the fields directly, so unlike Ver3 no text normalization follows.
            horizonatalScale = reader.ReadDouble();
            verticalScale = reader.ReadDouble();
        }

        void DeserializeVer2(BinaryReader reader)
        {
            // Ver2 shares Ver1's layout of two scale doubles.
            DeserializeVer1(reader);
        }

        /// <summary>
        /// Copies this object's state onto target through Copy.CopyObject. CopyFrom makes the same
        /// call with the arguments reversed.
        /// </summary>
        public void CopyTo(Detail target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }
        public void CopyFrom(Detail source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
