namespace DALSARIO.EW3D.EWData {
	/// <summary>
	/// Explicit values 0 and 1 fix the numbers for any stored or cast use.
	/// </summary>
	public enum PlatFormCondition {
		/// <summary>
		/// Cut type
		/// </summary>
		CutType = 0,

		/// <summary>
		/// Fill type
		/// </summary>
		FillType = 1,
		None,
		原始地型,
	}

	public enum PlatformType {
		Road,
		Residential,
		Others,
		Pond,
		Slope,
		OptimizationSetting,
	}

	public enum Direction {
		/// <summary>
		/// Slope towards the external of platform
		/// </summary>
		In,
		/// <summary>
		/// Slope towards the internal of platform
		/// </summary>
		Out,

		/// <summary>
		/// Boundary slope
		/// </summary>
		Boundary,
		Crest,
		Flat,
		InsideDown,
		InsideUp,
		NoSlope,
		None,
		Normal,
	}

	public enum AutoSlope {
		Yes,
		No,
	}

	public enum SubPlatformType {
		/// <summary>
		/// Slope macro
		/// </summary>
		Slope,

		/// <summary>
		/// Berm Macro
		/// </summary>
		Berm,

		/// <summary>
		/// Berm with drain macro
		/// </summary>
		BermDrain,

		/// <summary>
		/// non-platform (Auxiliary) macro
		/// </summary>
		Auxiliary,
	}

	/// <summary>
	/// Stored as an int by StartEndWallHeight, so member order must not change.
	/// </summary>
	public enum SlopeStartHeightConfig {
		/// <summary>
		/// The slope start height is defined the same as the height at its platform edge
		/// </summary>
		UseNeigbor,

		/// <summary>
		/// Use wall height at start/end of a platform/pavement
		/// </summary>
		UseRelativeHeight,

		/// <summary>
		/// Use absolute wall height at start/end of a platform/pavement
		/// </summary>
		UseAbsHeight
	}

}
