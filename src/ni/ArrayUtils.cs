/*
 * Extension form of Array.IndexOf: returns the first equal element's index, or -1.
 */
using System;

namespace ni
{
	public static class ArrayUtils
	{
		public static int IndexOf<T>(this T[] array, T value)
		{
			return Array.IndexOf(array, value);
		}
	}
}
