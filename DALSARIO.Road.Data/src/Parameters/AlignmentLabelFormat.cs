namespace DALSARIO.Road.Data.Parameters
{
	/// <summary>
	/// Some operators prefer to see alignment data in station form rather than a chainage value. This is mainly UK-centric so may not be particularly useful.
	/// </summary>
	public enum AlignmentLabelFormat
	{
        /// <summary>
        /// Display the absolute chainage value in metres.
        /// </summary>
		Chainage,

        /// <summary>
        /// Display the chainage in station form, such as pkt-distance.
        /// </summary>
		Station
	}
}
