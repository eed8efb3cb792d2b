/*
 * Wraps a value and records whether the latest assignment to Value replaced it with an unequal
 * one. Values built by the constructor or the conversion from T start unchanged.
 */
using System;

namespace DALSARIO.EW3D.EWReport.Presenter
{
	public struct Changeable<T>
	{
		public Changeable(T value) : this()
		{
			lastValue = value;
		}

		private bool hd;

		public bool IsChanged
		{
			get { return hd; }
			private set { hd = value; }
		}

		private T lastValue;
		public T Value
		{
			get { return lastValue; }
			set
			{
				// object.Equals copes with nulls. An equal assignment clears the flag, so
				// IsChanged reflects only the last set.
				if (!object.Equals(value, lastValue))
				{
					lastValue = value;
					IsChanged = true;
				}
				else
					IsChanged = false;
			}
		}

		public static implicit operator Changeable<T>(T value)
		{
			return new Changeable<T>(value);
		}

		public static explicit operator T(Changeable<T> value)
		{
			return value.Value;
		}
	}
}
