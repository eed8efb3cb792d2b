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
			// An edge with no slope gets no auto slope; In and Out both do.
			if (direction == SlopeDirection.None)
				return EWData.AutoSlope.No;
			return EWData.AutoSlope.Yes;
		}

		public static EWData.Direction ToEwDirection(this SlopeDirection direction)
		{
			switch (direction)
			{
				case SlopeDirection.In:
					return EWData.Direction.In;
				case SlopeDirection.Out:
					return EWData.Direction.Out;
				// None (no slope) points inward like In; any value not listed throws instead of
				// picking a default.
				case SlopeDirection.None:
					return EWData.Direction.In;
				default:
					throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
			}
		}
	}
}
