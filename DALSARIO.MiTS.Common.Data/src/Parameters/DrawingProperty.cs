/*
 * Describes one drawing property that can be toggled, keyed by an enum value, with a fixed label
 * and a getter that turns a T into display text. Only Visible can change, and it starts as true.
 */
using DALSARIO.Library.Mvvm;

using System;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class DrawingProperty<T, E> : ObservableObject, IDrawingProperty<T>
		where E : Enum
	{
		public E Key { get; }

		public string Label { get; }

		public Func<T, string> Getter { get; }

		public bool Visible { get => Get<bool>(); set => Set(value); }

		public DrawingProperty(E key, string label, Func<T, string> getter)
		{
			Key = key;
			Label = label;
			Getter = getter;
			Visible = true;
		}
		Enum IDrawingProperty.Key => Key;
	}
}
