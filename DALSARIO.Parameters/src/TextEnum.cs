using System.ComponentModel;
using DALSARIO.Utilities.Converter;

namespace DALSARIO.Parameters
{
    /// <summary>
    /// Holds the text option enums. The numeric values are written out as they are, so do not
    /// renumber them.
    /// </summary>
    public class TextEnum
    {
        /// <summary>
		/// Specific enum for description justification
		/// </summary>
		[TypeConverter(typeof (EnumDescriptionTypeConverter))]
		public enum ConstVerJust:int
		{
			/// <summary>
			/// Top
			/// </summary>
			[Description("Top")] VdTextVerTop = 0,
			/// <summary>
			/// Bottom
			/// </summary>
			[Description("Bottom")] VdTextVerBottom = 8,
			/// <summary>
			/// Base Line
			/// </summary>
			[Description("BaseLine")] VdTextVerBaseLine = 24,
			/// <summary>
			/// Centre
			/// </summary>
			[Description("Center")] VdTextVerCen = 100,

		};

		/// <summary>
		/// Specific enum for description justification
		/// </summary>
		[TypeConverter(typeof (EnumDescriptionTypeConverter))]
		public enum ConstHorJust:int
		{
			/// <summary>
			/// Left
			/// </summary>
			[Description("Left")] VdTextHorLeft = 0,
			/// <summary>
			/// Right
			/// </summary>
			[Description("Right")] VdTextHorRight = 2,
			/// <summary>
			/// Centre
			/// </summary>
			[Description("Center")] VdTextHorCenter = 6,
			/// <summary>
			/// Aligned
			/// </summary>
			[Description("Aligned")] VdTextHorAligned = 103,
			/// <summary>
			/// Fit
			/// </summary>
			[Description("Fit")] VdTextHorFit = 105,
		};

		/// <summary>
		/// The values act as bits: 1 for under, 2 for over, 4 for centre. For example,
		/// UnderAndCenter is 1 | 4 = 5.
		/// </summary>
		[TypeConverter(typeof (EnumDescriptionTypeConverter))]
		public enum TextLineFlags:int
		{
			/// <summary>
			/// None
			/// </summary>
			[Description("None")] None = 0,
			/// <summary>
			/// Under Line
			/// </summary>
			[Description("Underline")] UnderLine = 1,
			/// <summary>
			/// Over Line
			/// </summary>
			[Description("Overline")] OverLine = 2,
			/// <summary>
			/// Under and Over
			/// </summary>
			[Description("Under and Over")] UnderAndOver = 3,
			/// <summary>
			/// Centre Line
			/// </summary>
			[Description("Center Line")] CenterLine = 4,
			/// <summary>
			/// Under and Centre
			/// </summary>
			[Description("Under and Center")] UnderAndCenter = 5,
			/// <summary>
			/// Over and Centre
			/// </summary>
			[Description("Over and Center")] OverAndCenter = 6,
			/// <summary>
			/// All
			/// </summary>
			[Description("All")] All = 7,
		};

		/// <summary>
		/// The values act as bits: BACKWARD is 2 and UPSIDEDOWN is 4, so both together give 6.
		/// </summary>
		[TypeConverter(typeof (EnumDescriptionTypeConverter))]
		public enum ConstTextstyleFlag:int
        {
			[Description("Left to Right")] LEFTTORIGHT = 0,
			[Description("Backward")] BACKWARD = 2,
			[Description("Upside Down")] UPSIDEDOWN = 4,
			[Description("Backwad Upside Down")] BACKWARD_UPSIDEDOWN = 6,
		};
    }
}
