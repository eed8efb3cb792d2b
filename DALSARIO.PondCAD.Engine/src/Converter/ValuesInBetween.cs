using System;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.Converter
{
	/// <summary>
	/// All methods assume ascending order, and need at least two elements whenever v is not below
	/// an element after the first.
	/// </summary>
	public static class ValuesInBetween
	{
		/// <summary>
		/// returns the indices of the two elements of arr that wrap v.
		/// (the last two indices when no element is larger than v)
		/// </summary>
		public static void InBetweenIndex<T>(this T[] arr, T v, out int smaller, out int larger) where T : IComparable
		{
			// If v is below the first element, both indices become 0 and 1 through the loop at i =
			// 1.
			smaller = larger = 0;

			for (int i = 1; i < arr.Length; i++)
			{
				// Strictly greater, so v equal to an element pairs it with the next one, e.g.
				// {5,10,15} and 10 gives indices 1 and 2.
				if (arr[i].CompareTo(v) > 0)
				{
					larger = i;
					smaller = i - 1;
					return;
				}
			}
			// Values at or beyond the last element return the last pair, so callers get
			// extrapolation bounds and not an error.
			larger = arr.Length - 1;
			smaller = arr.Length - 2;
		}

		/// <summary>
		/// returns the indices of the two elements of arr that wrap v.
		/// (the last two indices when no element is larger than v)
		/// </summary>
		public static void InBetweenIndex<T>(this IList<T> arr, T v, out int smaller, out int larger) where T : IComparable
		{
			smaller = larger = 0;

			for (int i = 1; i < arr.Count; i++)
			{
				if (arr[i].CompareTo(v) > 0)
				{
					larger = i;
					smaller = i - 1;
					return;
				}
			}
			larger = arr.Count - 1;
			smaller = arr.Count - 2;
		}

		/// <summary>
		/// returns the two elements of arr that wrap v.
		/// (the last two elements when no element is larger than v)
		/// </summary>
		public static void InBetween<T>(this T[] arr, T v, out T smaller, out T larger) where T : IComparable
		{
			// A one-element array that misses the loop fails on arr[-1].
			larger = smaller = default(T);

			for (int i = 1; i < arr.Length; i++)
			{
				if (arr[i].CompareTo(v) > 0)
				{
					larger = arr[i];
					smaller = arr[i - 1];
					return;
				}
			}
			larger = arr[arr.Length - 1];
			smaller = arr[arr.Length - 2];
		}

		/// <summary>
		/// returns the two elements of arr that wrap v.
		/// (the last two elements when no element is larger than v)
		/// </summary>
		public static void InBetween<T>(this IList<T> arr, T v, out T smaller, out T larger) where T : IComparable
		{
			larger = smaller = default(T);

			T t;

			for (int i = 1; i < arr.Count; i++)
			{
				t = arr[i];
				if (t.CompareTo(v) > 0)
				{
					larger = arr[i];
					smaller = arr[i - 1];
					return;
				}
			}
			larger = arr[arr.Count - 1];
			smaller = arr[arr.Count - 2];
		}
	}
}
