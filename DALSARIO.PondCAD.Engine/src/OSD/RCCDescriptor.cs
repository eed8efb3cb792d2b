/*
 * Turns soil-condition and land-type graph values into fixed display labels, with DescriptorType
 * choosing where the type name sits. The after form ends with " - Type X" and the before form
 * starts with "Type X = ". Values with no matching case give an empty string.
 */
using System;

namespace DALSARIO.PondCAD.Engine.OSD
{
	public static class RCCDescriptor
	{
		/// <summary>
		/// Only TypeAfterDescription is tested for, so any other value, including one cast from an
		/// out-of-range number, produces the before form.
		/// </summary>
		public enum DescriptorType
		{
			TypeBeforeDescription,
			TypeAfterDescription
		}

		/// <summary>
		/// Covers six soil types. In the before form the comma between soil and crop becomes " - ",
		/// so TypeB gives "Medium Soil, Open Crop - Type B" in the after form and "Type B = Medium
		/// Soil - Open Crop" in the before form.
		/// </summary>
		public static string SoilCondition(SoilConditionGraphType type, DescriptorType descType)
		{
			switch (type)
			{
				case SoilConditionGraphType.TypeA:
					return descType == DescriptorType.TypeAfterDescription ?
						"Steep Rocky Slopes; Clay Soil, Open Crop, Close Crop or Forest - Type A" :
						"Type A = Steep Rocky Slopes; Clay Soil - Open Crop, Close Crop or Forest";
				case SoilConditionGraphType.TypeB:
					return descType == DescriptorType.TypeAfterDescription ?
						"Medium Soil, Open Crop - Type B" :
						"Type B = Medium Soil - Open Crop";
				case SoilConditionGraphType.TypeC:
					return descType == DescriptorType.TypeAfterDescription ?
						"Medium Soil, Close Crop - Type C" :
						"Type C = Medium Soil - Close Crop";
				case SoilConditionGraphType.TypeD:
					return descType == DescriptorType.TypeAfterDescription ?
						"Medium Soil, Forest; Sandy Soil, Open Crop - Type D" :
						"Type D = Medium Soil - Forest; Sandy Soil - Open Crop";
				case SoilConditionGraphType.TypeE:
					return descType == DescriptorType.TypeAfterDescription ?
						"Sandy Soil, Close Crop - Type E" :
						"Type E = Sandy Soil - Close Crop";
				case SoilConditionGraphType.TypeF:
					return descType == DescriptorType.TypeAfterDescription ?
						"Sandy Soil, Forest - Type F" :
						"Type F = Sandy Soil - Forest";
				// Reached by any soil value outside TypeA to TypeF; callers get an empty string,
				// not an exception.
				default:
					return string.Empty;

			}
		}

		/// <summary>
		/// Covers eight land graphs. Both forms keep the same description text and differ only in
		/// where the type number appears: Graph3 gives "Semi Detached Houses on Bare Earth - Type
		/// 3" or "Type 3 = Semi Detached Houses on Bare Earth".
		/// </summary>
		public static string TypeOfLand(TypeOfLandGraphType type, DescriptorType descType)
		{
			switch (type)
			{
				case TypeOfLandGraphType.Graph1:
					return descType == DescriptorType.TypeAfterDescription ?
						"Impervious Roofs, Concrete; City Areas Fulls and Solidly Built Up - Type 1" :
						" Type 1 = Impervious Roofs, Concrete; City Areas Fulls and Solidly Built Up";
				case TypeOfLandGraphType.Graph2:
					return descType == DescriptorType.TypeAfterDescription ?
						"Surface Clay, Poor Paving, Sandstone Rock; Commercial & City Areas Closely Built Up - Type 2" :
						"Type 2 = Surface Clay, Poor Paving, Sandstone Rock; Commercial & City Areas Closely Built Up";
				case TypeOfLandGraphType.Graph3:
					return descType == DescriptorType.TypeAfterDescription ?
						"Semi Detached Houses on Bare Earth - Type 3" :
						"Type 3 = Semi Detached Houses on Bare Earth";
				case TypeOfLandGraphType.Graph4:
					return descType == DescriptorType.TypeAfterDescription ?
						"Bare Earth, Earth with Sandstone Outcrops; Urban Residential Fully Built Up with Limited Garden - Type 4" :
						"Type 4 = Bare Earth, Earth with Sandstone Outcrops; Urban Residential Fully Built Up with Limited Garden";
				case TypeOfLandGraphType.Graph5:
					return descType == DescriptorType.TypeAfterDescription ?
						"Bare Loam, Suburban Residential with Gardens - Type 5" :
						"Type 5 = Bare Loam, Suburban Residential with Gardens";
				case TypeOfLandGraphType.Graph6:
					return descType == DescriptorType.TypeAfterDescription ?
						"Widely Detached Houses on Ordinary Loam; Suburban Fully Built Upon Sand Strata - Type 6" :
						"Type 6 = Widely Detached Houses on Ordinary Loam; Suburban Fully Built Upon Sand Strata";
				case TypeOfLandGraphType.Graph7:
					return descType == DescriptorType.TypeAfterDescription ?
						"Park Lawns and Meadows - Type 7" :
						" Type 7 = Park Lawns and Meadows";
				case TypeOfLandGraphType.Graph8:
					return descType == DescriptorType.TypeAfterDescription ?
						"Cultivated Fields with Good Growth; Sand Strata - Type 8" :
						"Type 8 = Cultivated Fields with Good Growth; Sand Strata";

				// Any value outside Graph1 to Graph8 gives an empty string.
				default:
					return string.Empty;

			}
		}
	}
}
