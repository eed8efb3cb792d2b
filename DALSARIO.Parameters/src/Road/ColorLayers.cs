/*
 * Holds the display and drawing-export style for each road-design layer and each survey layer,
 * together with a background colour. The two sets of layers live in two dictionaries keyed by two
 * enums. The constructor fills both through LoadDefaults. Deserialize then overwrites only entries
 * whose key already exists and whose stored Name equals the incoming one, and afterwards backfills
 * any missing keys with fixed fallback layers. Serialize writes a version-7 stream (a colour
 * string, then the road block, then the survey block), which is the layout DeserializeVer2 reads
 * back, and copying in either direction goes through one shared helper.
 */
using DALSARIO.Parameters.EW3D;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace DALSARIO.Parameters.Road
{
    public class ColorLayers : IMESSerialize, IMESCopy<ColorLayers>
    {
        /// <summary>
        /// Both dictionaries must exist before LoadDefaults runs, because the indexer setters it
        /// calls write straight into them.
        /// </summary>
        public ColorLayers()
        {
            LayersDictionary = new Dictionary<ColorLayerEnum, ColorTextLayer>();
            SurveyLayersDictionary = new Dictionary<SurveyColorLayerEnum, ColorTextLayer>();
            LoadDefaults();
        }

        /// <summary>
        /// Reading a key that is absent throws KeyNotFoundException, while assigning adds the key
        /// or replaces its layer, so the setter never throws for a missing key.
        /// </summary>
        public ColorTextLayer this[ColorLayerEnum i]
        {
            get { return LayersDictionary[i]; }
            set { LayersDictionary[i] = value; }
        }

        /// <summary>
        /// A second overload keyed by the survey enum, so the enum type of the argument alone
        /// decides which dictionary is read or written.
        /// </summary>
        public ColorTextLayer this[SurveyColorLayerEnum i]
        {
            get { return SurveyLayersDictionary[i]; }
            set { SurveyLayersDictionary[i] = value; }
        }

        /// <summary>
        /// Number of entries in the road layers dictionary
        /// </summary>
        public int Count
        {
            get { return LayersDictionary.Count; }
        }

        /// <summary>
        /// Sums both dictionaries, so with the 24 road keys and 3 survey keys set by LoadDefaults,
        /// provided the enum members have distinct values, this gives 27 while Count gives 24.
        /// </summary>
        public int LayerCount
        {
            get
            {
                var k = 0;
                return LayersDictionary.Count + SurveyLayersDictionary.Count - k;
            }
        }

        /// <summary>
        /// Get-only, so the instances created in the constructor last for the object's lifetime,
        /// and LoadDefaults and Deserialize change their contents in place rather than replacing
        /// them.
        /// </summary>
        public Dictionary<ColorLayerEnum, ColorTextLayer> LayersDictionary { get; }
        public Dictionary<SurveyColorLayerEnum, ColorTextLayer> SurveyLayersDictionary { get; }
        /// <summary>
        /// Stored in streams as a ColorConverter string, so Color.Black is written as "Black" and
        /// parsed back from that text.
        /// </summary>
        public Color BackColour { get; set; }

        /// <summary>
        /// Only the road dictionary is cleared here. The survey dictionary keeps any extra keys,
        /// while its three default entries are overwritten because the indexer setter replaces
        /// existing values. Platform is the one default layer that starts hidden.
        /// </summary>
        public void LoadDefaults()
        {
            LayersDictionary.Clear();
            BackColour = Color.Black;
            this[ColorLayerEnum.Selection] = new ColorTextLayer()
            { Name = "Selection", IsVisible = true, Colour = Color.Gray, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.SurveyorPoint] = new ColorTextLayer()
            { Name = "Surveyor Point", IsVisible = true, Colour = Color.Cyan, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.CutSection] = new ColorTextLayer()
            { Name = "Cut Section", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.Chainage] = new ColorTextLayer()
            { Name = "Chainage", IsVisible = true, Colour = Color.Cyan, DXFColour = 2, TextHeight = 1000.0 };
            this[ColorLayerEnum.VertChainage] = new ColorTextLayer()
            { Name = "Vertical Chainage", IsVisible = true, Colour = Color.Cyan, DXFColour = 2, TextHeight = 2500.0 };
            this[ColorLayerEnum.HorzPoint] = new ColorTextLayer()
            { Name = "Horz Point", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.HorzLine] = new ColorTextLayer()
            { Name = "Horz Line", IsVisible = true, Colour = Color.Green, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.HorzCurve] = new ColorTextLayer()
            { Name = "Horz Curve", IsVisible = true, Colour = Color.Green, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.VertPoint] = new ColorTextLayer()
            { Name = "Vert Point", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.VertLine] = new ColorTextLayer()
            { Name = "Vert Line", IsVisible = true, Colour = Color.Green, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.VertCurve] = new ColorTextLayer()
            { Name = "Vert Curve", IsVisible = true, Colour = Color.Green, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.VertRoad] = new ColorTextLayer()
            { Name = "Vert Gnd Level", IsVisible = true, Colour = Color.Blue, DXFColour = 1, TextHeight = 1000.0 };
            this[ColorLayerEnum.VertScale] = new ColorTextLayer()
            { Name = "Vert Scale", IsVisible = true, Colour = Color.LightGreen, DXFColour = 1, TextHeight = 1200.0 };
            this[ColorLayerEnum.RWInput] = new ColorTextLayer()
            { Name = "RW Input", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 2000.0 };
            this[ColorLayerEnum.HorzSlope] = new ColorTextLayer()
            { Name = "Horz Slope", IsVisible = true, Colour = Color.Blue, DXFColour = 1, TextHeight = 2000.0 };
            this[ColorLayerEnum.Boundary] = new ColorTextLayer()
            { Name = "Boundary", IsVisible = true, Colour = Color.Yellow, DXFColour = 1, TextHeight = 2000.0 };
            this[ColorLayerEnum.RWCarriageway] = new ColorTextLayer()
            { Name = "RWCarriageway", IsVisible = true, Colour = Color.Yellow, DXFColour = 1, TextHeight = 2000.0 };
            this[ColorLayerEnum.RWMedian] = new ColorTextLayer()
            { Name = "RWMedian", IsVisible = true, Colour = Color.Magenta, DXFColour = 1, TextHeight = 2000.0 };
            this[ColorLayerEnum.RWShoulder] = new ColorTextLayer()
            { Name = "RWShoulder", IsVisible = true, Colour = Color.Cyan, DXFColour = 1, TextHeight = 2000.0 };
            this[ColorLayerEnum.RWMisc] = new ColorTextLayer()
            { Name = "RWMisc", IsVisible = true, Colour = Color.Green, DXFColour = 1, TextHeight = 2000.0 };
            this[ColorLayerEnum.RWDrainReserve] = new ColorTextLayer()
            { Name = "RW Drain Reserve", IsVisible = true, Colour = Color.Gray, DXFColour = 1, TextHeight = 2000.0 };
            this[ColorLayerEnum.RWFillVerge] = new ColorTextLayer()
            { Name = "RW Fillside Verge", IsVisible = true, Colour = Color.Gray, DXFColour = 1, TextHeight = 2000.0 };

            this[ColorLayerEnum.Platform] = new ColorTextLayer()
            { Name = "Platform", IsVisible = false, Colour = Color.Yellow, DXFColour = 1, TextHeight = 1500.0 };
            this[ColorLayerEnum.Junction] = new ColorTextLayer()
            { Name = "Junction", IsVisible = true, Colour = Color.White, DXFColour = 1, TextHeight = 1000.0 };

            this[SurveyColorLayerEnum.ContourMajor] = new ColorTextLayer()
            { Name = "ContourMajor", IsVisible = true, Colour = Color.Yellow, DXFColour = 1, TextHeight = 1000.0 };
            this[SurveyColorLayerEnum.ContourMinor] = new ColorTextLayer()
            { Name = "ContourMinor", IsVisible = true, Colour = Color.Orange, DXFColour = 1, TextHeight = 2000.0 };
            this[SurveyColorLayerEnum.ContourText] = new ColorTextLayer()
            { Name = "ContourText", IsVisible = true, Colour = Color.Blue, DXFColour = 1, TextHeight = 4000.0 };
        }

        #region File I/O
        /// <summary>
        /// Serialize to binary file
        /// </summary>
        /// <param name="bw"></param>
        public void Serialize(BinaryWriter bw)
        {
            // Deserialize treats only 7 as this layout, and any other number is read as the older
            // layout that has no survey block.
            const int currentVersion = 7;
            bw.Write(currentVersion);
            var converter = new ColorConverter();
            // Must come before the layer blocks, since DeserializeVer1 reads this string first.
            bw.Write(converter.ConvertToString(BackColour));

            // The count tells the reader how many key-and-layer pairs follow. Pairs come in
            // dictionary enumeration order, which the reader does not depend on, because each pair
            // carries its own key written as an int.
            bw.Write(LayersDictionary.Count);
            foreach (var item in LayersDictionary.Keys)
            {
                bw.Write((int)item);
                this[item].Serialize(bw);
            }

            // Survey layers form a second counted block after the road block, and only the
            // version-7 reading path consumes it.
            bw.Write(SurveyLayersDictionary.Count);
            foreach (var item in SurveyLayersDictionary.Keys)
            {
                bw.Write((int)item);
                this[item].Serialize(bw);
            }
        }

        /// <summary>
        /// Deserialize from binary file
        /// </summary>
        /// <param name="br"></param>
        public void Deserialize(BinaryReader br)
        {
            // Version 7 reads colour, road block and survey block. Every other value, including
            // unknown ones, falls back to reading only the colour and road block, so no version
            // number is rejected here.
            var version = br.ReadInt32();
            if (version == 7)
                DeserializeVer2(br);
            else
                DeserializeVer1(br);

            //For backward compatibility
            LayersDictionary.Remove(ColorLayerEnum.HorzRoad);
            // After any HorzRoad entry is dropped (Remove does nothing when the key is absent),
            // each block below adds a layer only when its key is missing, so loaded or defaulted
            // entries are left alone. These fallbacks differ from LoadDefaults for RWInput
            // (hidden, pink, height 5.0, name without a space), VertChainage (height 5.0),
            // VertScale (height 1.5) and Platform (visible). Which values a layer ends with
            // therefore depends on whether its key was already present.
            if (!LayersDictionary.ContainsKey(ColorLayerEnum.RWInput))
            {
                this[ColorLayerEnum.RWInput] = new ColorTextLayer()
                { Name = "RWInput", IsVisible = false, Colour = Color.Pink, DXFColour = 1, TextHeight = 5.0 };
            }

            if (!LayersDictionary.ContainsKey(ColorLayerEnum.VertChainage))
            {
                this[ColorLayerEnum.VertChainage] = new ColorTextLayer()
                { Name = "Vertical Chainage", IsVisible = true, Colour = Color.Cyan, DXFColour = 2, TextHeight = 5.0 };
            }

            if (!LayersDictionary.ContainsKey(ColorLayerEnum.VertScale))
            {
                this[ColorLayerEnum.VertScale] = new ColorTextLayer()
                { Name = "Vert Scale", IsVisible = true, Colour = Color.LightGreen, DXFColour = 1, TextHeight = 1.5 };
            }

            if (!LayersDictionary.ContainsKey(ColorLayerEnum.Boundary))
            {
                this[ColorLayerEnum.Boundary] = new ColorTextLayer()
                { Name = "Boundary", IsVisible = true, Colour = Color.Yellow, DXFColour = 1, TextHeight = 2000.0 };
            }

            if (!LayersDictionary.ContainsKey(ColorLayerEnum.Platform))
            {
                this[ColorLayerEnum.Platform] = new ColorTextLayer()
                { Name = "Platform", IsVisible = true, Colour = Color.Yellow, DXFColour = 1, TextHeight = 1500.0 };
            }

            if (!LayersDictionary.ContainsKey(ColorLayerEnum.Junction))
            {
                this[ColorLayerEnum.Junction] = new ColorTextLayer()
                { Name = "Junction", IsVisible = true, Colour = Color.White, DXFColour = 1, TextHeight = 1000.0 };
            }

            // The three survey keys are backfilled with the same values LoadDefaults gives them.
            if (!SurveyLayersDictionary.ContainsKey(SurveyColorLayerEnum.ContourMajor))
            {
                this[SurveyColorLayerEnum.ContourMajor] = new ColorTextLayer()
                { Name = "ContourMajor", IsVisible = true, Colour = Color.Yellow, DXFColour = 1, TextHeight = 1000.0 };
            }

            if (!SurveyLayersDictionary.ContainsKey(SurveyColorLayerEnum.ContourMinor))
            {
                this[SurveyColorLayerEnum.ContourMinor] = new ColorTextLayer()
                { Name = "ContourMinor", IsVisible = true, Colour = Color.Orange, DXFColour = 1, TextHeight = 2000.0 };
            }

            if (!SurveyLayersDictionary.ContainsKey(SurveyColorLayerEnum.ContourText))
            {
                this[SurveyColorLayerEnum.ContourText] = new ColorTextLayer()
                { Name = "ContourText", IsVisible = true, Colour = Color.Blue, DXFColour = 1, TextHeight = 4000.0 };
            }
        }

        /// <summary>
        /// Reads the layout shared by every version: colour string, count, then key-and-layer
        /// pairs. Each pair is fully read before the check, so the stream stays aligned even when
        /// the layer is discarded. An incoming layer replaces the current one only if the key
        /// exists and the names match exactly; for example, a stored layer named "RWInput" does not
        /// replace the default named "RW Input". Keys not already in the dictionary are never added
        /// here.
        /// </summary>
        private void DeserializeVer1(BinaryReader br)
        {
            var converter = new ColorConverter();
            // ConvertFromString parses the text written by Serialize, and the cast expects the
            // result to be a Color.
            BackColour = (Color)converter.ConvertFromString(br.ReadString());

            var colorCount = br.ReadInt32();
            for (var i = 0; i < colorCount; i++)
            {
                var index = (ColorLayerEnum)br.ReadInt32();
                var tempLayer = new ColorTextLayer();
                tempLayer.Deserialize(br);
                if (LayersDictionary.ContainsKey(index) && this[index].Name == tempLayer.Name)
                {
                    this[index] = tempLayer;
                }
            }
        }

        /// <summary>
        /// Reuses the older reader for colour and road layers, then reads the survey block with the
        /// same key-and-name matching rule, so the read order mirrors the order Serialize writes.
        /// </summary>
        private void DeserializeVer2(BinaryReader br)
        {
            DeserializeVer1(br);

            var colorCount = br.ReadInt32();
            for (var i = 0; i < colorCount; i++)
            {
                var index = (SurveyColorLayerEnum)br.ReadInt32();
                var tempLayer = new ColorTextLayer();
                tempLayer.Deserialize(br);
                if (SurveyLayersDictionary.ContainsKey(index) && this[index].Name == tempLayer.Name)
                {
                    this[index] = tempLayer;
                }
            }
        }
        #endregion File I/O

        /// <summary>
        /// Both copy methods call the same helper, passing the source first and the destination
        /// second.
        /// </summary>
        public void CopyTo(ColorLayers target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ColorLayers source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
