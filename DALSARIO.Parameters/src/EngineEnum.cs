/*
 * Matlab is marked obsolete as an error, so any reference to it fails compilation.
 */
using System;

namespace DALSARIO.Parameters
{
	public enum EngineEnum
	{
		[Obsolete("no more using matlab", true)]
		Matlab,
		Native,
	}
}
