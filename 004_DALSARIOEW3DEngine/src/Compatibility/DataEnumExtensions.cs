using System;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Compatibility;

namespace DALSARIO.EW3D.Engine.Compatibility
{
	public static class DataEnumExtensions
	{
		public static EWData.PlatformType ToEwPlatformType(this Data.Entities.PlatformType platformType)
		{
			return PlatformConverter.ConvertPlatformType(platformType);
		}

		public static EWData.AutoSlope ToEwAutoSlope(this SlopeDirection direction)
		{
			// Every direction other than Slope, including Bank and OneOwnSlope, maps to Soft.
			if (direction == SlopeDirection.Slope)
				return EWData.AutoSlope.Slope;
			return EWData.AutoSlope.Soft;
		}

		public static EWData.Direction ToEwDirection(this SlopeDirection direction)
		{
			switch (direction)
			{
				case SlopeDirection.Slope:
					return EWData.Direction.In;
				case SlopeDirection.Bank:
					return EWData.Direction.Out;
				// OneOwnSlope points inward like Slope; any value not listed throws instead of
				// picking a default.
				case SlopeDirection.OneOwnSlope:
					return EWData.Direction.In;
				default:
					throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
			}
		}
	}
}
