namespace DALSARIO.EW3D.EWData
{
	/// <summary>
	/// Format numbers written at the head of serialized mesh and polyhedron data.
	/// </summary>
	internal static class SerializeVersion
	{
		public const int Version1 = 1;
		public const int Version2 = 2;
		public const int Version3 = 3;
	}
}
