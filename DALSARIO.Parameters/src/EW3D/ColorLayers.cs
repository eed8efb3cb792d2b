/*
 * Keeps display settings for drawn layers: a background colour, two dictionaries of ColorTextLayer
 * entries keyed by the general and survey layer enums, and a CustomColors set. The constructor
 * creates the containers and fills them through LoadDefaults, which decides which layers exist.
 * Serialize writes version 3. Deserialize reads versions 1 to 3 as a chain, where each later
 * version reads the earlier layout and then its own addition. Entries read from a stream only
 * replace defaults whose key and name both match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DALSARIO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Windows.Forms.Design;

namespace DALSARIO.Parameters.EW3D

{
	public class ColorLayers : IMESSerialize, IMESCopy<ColorLayers>
	{
		#region Constructors

		public ColorLayers()
		{
			LayersDictionary = new Dictionary<ColorLayerEnum, ColorTextLayer>();
			SurveyLayersDictionary = new Dictionary<SurveyColorLayerEnum, ColorTextLayer>();
			CustomColors = new CustomColors();

			// Must run after the dictionaries are created, since LoadDefaults writes into them
			// through the indexers.
			LoadDefaults();
		}
		#endregion Constructors

		#region Public indexers

		/// <summary>
		/// The getters throw KeyNotFoundException for a key that LoadDefaults did not set; the
		/// setters add or replace.
		/// </summary>
		public ColorTextLayer this[ColorLayerEnum i] { get => LayersDictionary[i]; set => LayersDictionary[i] = value; }
		public ColorTextLayer this[SurveyColorLayerEnum i] { get => SurveyLayersDictionary[i]; set => SurveyLayersDictionary[i] = value; }
		#endregion Public indexers

		#region Public Fields

		public CustomColors CustomColors { get; set; }
		#endregion Public Fields

		#region Public Properties

		/// <summary>
		/// Counts only the general layers, not the survey ones.
		/// </summary>
		public int Count => LayersDictionary.Count;

		public int LayerCount
		{
			get
			{
				var nul = 3;
				// Subtracts a fixed 3 from the combined count; with the 13 general and 6 survey
				// defaults this gives 19 - 3 = 16.
				return LayersDictionary.Count + SurveyLayersDictionary.Count - nul;
			}
		}
		public Dictionary<ColorLayerEnum, ColorTextLayer> LayersDictionary { get; }

		public Dictionary<SurveyColorLayerEnum, ColorTextLayer> SurveyLayersDictionary { get; }

		public Color BackColour { get; set; }
		#endregion Public Properties

		#region Public Methods

		public void LoadDefaults()
		{
			// Only the general dictionary is cleared; the survey entries are replaced in place by
			// the indexer assignments below, which has the same effect for the six default survey
			// keys.
			LayersDictionary.Clear();

			BackColour = Color.Black;
			this[ColorLayerEnum.Selection] = new ColorTextLayer() { Name = "Selection", IsVisible = true, Colour = Color.Gray, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.SurveyorPoint] = new ColorTextLayer() { Name = "SurveyPoint", IsVisible = true, Colour = Color.Cyan, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.Boundary] = new ColorTextLayer() { Name = "Boundary", IsVisible = true, Colour = Color.Yellow, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.Platform] = new ColorTextLayer() { Name = "Platform", IsVisible = true, Colour = Color.Green, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.PlatformFill] = new ColorTextLayer() { Name = "PlatformFill", IsVisible = true, Colour = Color.Green, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.CutSection] = new ColorTextLayer() { Name = "CutSection", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.Grid] = new ColorTextLayer() { Name = "Grid", IsVisible = true, Colour = Color.FromArgb(168, 168, 168), DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.AreaElement] = new ColorTextLayer() { Name = "AreaElement", IsVisible = true, Colour = Color.DarkMagenta, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.SubPlatform] = new ColorTextLayer() { Name = "SubPlatform", IsVisible = true, Colour = Color.DimGray, DXFColour = 1, TextHeight = 200 };
			this[ColorLayerEnum.FixHeightPlatform] = new ColorTextLayer() { Name = "FixHeightPlatform", IsVisible = true, Colour = Color.Blue, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.FixHeightPlatformFill] = new ColorTextLayer() { Name = "FixHeightPlatformFill", IsVisible = true, Colour = Color.Blue, DXFColour = 1, TextHeight = 2000 };
			this[ColorLayerEnum.Origin] = new ColorTextLayer() { Name = "Origin", IsVisible = true, Colour = Color.BlueViolet, DXFColour = 190, TextHeight = 2000 };

			this[SurveyColorLayerEnum.Code] = new ColorTextLayer() { Name = "Code", IsVisible = true, Colour = Color.LawnGreen, DXFColour = 1, TextHeight = 1000 };
			this[SurveyColorLayerEnum.Elevation] = new ColorTextLayer() { Name = "Elevation", IsVisible = true, Colour = Color.White, DXFColour = 1, TextHeight = 2000 };
			this[SurveyColorLayerEnum.PointNumber] = new ColorTextLayer() { Name = "PointNumber", IsVisible = true, Colour = Color.YellowGreen, DXFColour = 1, TextHeight = 1000 };
			this[SurveyColorLayerEnum.ContourMajor] = new ColorTextLayer() { Name = "ContourMajor", IsVisible = true, Colour = Color.Yellow, DXFColour = 1, TextHeight = 1000 };
			this[SurveyColorLayerEnum.ContourMinor] = new ColorTextLayer() { Name = "ContourMinor", IsVisible = true, Colour = Color.Orange, DXFColour = 1, TextHeight = 2000 };
			this[SurveyColorLayerEnum.ContourText] = new ColorTextLayer() { Name = "ContourText", IsVisible = true, Colour = Color.Blue, DXFColour = 1, TextHeight = 4000 };
			// This entry goes into the general dictionary even though it follows the survey
			// entries.
			this[ColorLayerEnum.PlatformTypePond] = new ColorTextLayer() { Name = "PlatformTypePond", IsVisible = true, Colour = Color.Cyan, DXFColour = 1, TextHeight = 2000 };
		}


		public void Serialize(BinaryWriter bw)
		{
			// Layout: version, background colour as a string, general layer count followed by key
			// and layer pairs, survey layer count followed by pairs, then CustomColors;
			// DeserializeVer3 reads the same order.
			const int WRITER_VERSION = 3; //writer
			bw.Write(WRITER_VERSION);

			var c = new System.Drawing.ColorConverter();
			// Stored as text from ColorConverter so that DeserializeVer1 can parse it back with
			// ConvertFromString.
			bw.Write(c.ConvertToString(BackColour));
			bw.Write(LayersDictionary.Count);
			foreach (var item in LayersDictionary.Keys)
			{
				// Each key is written as its int value before the layer's own data.
				bw.Write((int)item);
				this[item].Serialize(bw);
			}

			bw.Write(SurveyLayersDictionary.Count);
			foreach (var item in SurveyLayersDictionary.Keys)
			{
				bw.Write((int)item);
				this[item].Serialize(bw);
			}

			this.CustomColors.Serialize(bw);
		}



		public void Deserialize(BinaryReader br)
		{
			switch (br.ReadInt32())
			{ //version
				case 1:
					this.DeserializeVer1(br);
					break;
				case 2:
					this.DeserializeVer2(br);
					break;
				case 3:
					this.DeserializeVer3(br);
					break;
				default:
					// Unknown versions throw after only the version Int32 has been consumed.
					throw (new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.ColourLayers.Deserialize"));
			}
		}
		private void DeserializeVer1(BinaryReader br)
		{
			var c = new ColorConverter();
			this.BackColour = (Color)c.ConvertFromString(br.ReadString());

			var count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				ColorLayerEnum layerEnum = (ColorLayerEnum)br.ReadInt32(); //index
				ColorTextLayer colorTextLayer = new ColorTextLayer();
				// The layer is always read, even when it is then discarded, so the stream stays
				// positioned at the next entry.
				colorTextLayer.Deserialize(br);
				// A stored layer replaces the default only when its key exists and the names
				// match; a stored entry whose name differs from the default's is dropped and the
				// default kept.
				if (LayersDictionary.ContainsKey(layerEnum))
				{
					if (this[layerEnum].Name == colorTextLayer.Name) this[layerEnum] = colorTextLayer;
				}
			}
		}

		private void DeserializeVer2(BinaryReader br)
		{
			// Version 2 data starts with the full version 1 layout, followed by the survey layer
			// count and pairs.
			this.DeserializeVer1(br);
			var count = br.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				SurveyColorLayerEnum layerEnum = (SurveyColorLayerEnum)br.ReadInt32(); //index
				ColorTextLayer colorTextLayer = new ColorTextLayer();
				colorTextLayer.Deserialize(br);
				if (this.SurveyLayersDictionary.ContainsKey(layerEnum))
				{
					if (this[layerEnum].Name == colorTextLayer.Name) this[layerEnum] = colorTextLayer;
				}
			}
		}
		private void DeserializeVer3(BinaryReader reader)
		{
			// Version 3 adds only the CustomColors block after the version 2 data.
			this.DeserializeVer2(reader);
			this.CustomColors.Deserialize(reader);
		}
		public void CopyTo(ColorLayers target)
		{
			// Delegates to Copy.CopyObject with this instance as the source.
			DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
		}

		public void CopyFrom(ColorLayers source)
		{
			DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
		}
		#endregion Public Methods
	}
}
