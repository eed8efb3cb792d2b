/*
 * Untyped property-grid cell that carries a value together with its declared type and its
 * read-only and browsable flags.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace DALSARIO.MiTS.Common.VM.PropertyGrid
{
	public class GenericProperty
	{
		private object _value;

		public static GenericProperty Create<T>(T value, bool readOnly = false, bool browsable = true)
		{
			var gp = Create<T>(readOnly, browsable);
			gp.Value = value;
			return gp;
		}

		public static GenericProperty Create<T>(bool readOnly = false, bool browsable = true)
		{
			var gp = new GenericProperty();
			gp.ValueType = typeof (T);
            gp.IsBrowsable = browsable;
            gp.IsReadOnly = readOnly;
		    return gp;
		}

		private GenericProperty()
		{
		}

		[Browsable(false)]
		public object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				// Set on any assignment, null included, so HasValue tells a cell never assigned
				// apart from one assigned null.
				HasValue = true;
			}
		}

		[Browsable(false)]
		public Type ValueType { get; set; }

		[Browsable(false)]
		public bool HasValue { get; private set; }

		[Browsable(false)]
		public bool IsReadOnly { get; set; }

		[Browsable(false)]
		public bool IsBrowsable { get; set; }

		public override bool Equals(object obj)
		{
			// If parameter is null return false.
			GenericProperty gp = obj as GenericProperty;
			if (gp == null)
				return false;
			// This resolves to the static object.Equals, so two cells whose values are both null
			// compare equal; ValueType and the flags are ignored.
			return Equals(gp.Value, Value);
		}

		public override int GetHashCode()
		{
			return Value?.GetHashCode() ?? 0;
		}
	}

}
