/*
 * Pairs a selected font name with the names offered for it; equality, hashing and text all use
 * Name only, so values with different lists but one name compare equal.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.VM.PropertyGrid
{
	public struct FontCollectionName
	{
		[Browsable(false)]
		public string Name { get; }

		[Browsable(false)]
		public IEnumerable<string> Names { get; }

		public FontCollectionName(string name, IEnumerable<string> names)
		{
			Name = name;
			Names = names;
		}

		public override bool Equals(object obj)
		{
			var name = obj as FontCollectionName?;
			if (name == null)
				return false;
			return name.Value.Name == Name;
		}

		public override int GetHashCode()
		{
			// A null Name hashes to 0.
			return Name?.GetHashCode() ?? 0;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
