/*
 * Lenient number and boolean parsing with invariant culture, plus small float helpers. Each
 * TryParse overload trims its input and funnels through the double parser, which drops a trailing
 * f and accepts a decimal comma. The integer overloads try a strict integer parse first and fall
 * back to whole doubles in range. Epsilon comparisons, clamping, rounding and random helpers sit
 * alongside.
 */
using System;
using System.Globalization;

namespace ni.utils.math
{
	public static class NIMathUtils
	{
		public const float EPSILON = 0.00001f;

		private const NumberStyles INTEGER_STYLE = NumberStyles.Integer;
		private const NumberStyles FLOAT_STYLE = NumberStyles.Float;

		public static bool TryParse(string text, out int result)
		{
			if (text != null && int.TryParse(text.Trim(), INTEGER_STYLE, CultureInfo.InvariantCulture, out result))
			{
				return true;
			}

			// The fallback accepts whole values in other forms: "3.0", "1e3" and "7f" give 3, 1000
			// and 7, while "3.5" or "3e10" fail with result 0.
			double value;
			if (TryParse(text, out value) && value >= int.MinValue && value <= int.MaxValue && value == Math.Floor(value))
			{
				result = (int)value;
				return true;
			}

			result = 0;
			return false;
		}

		public static bool TryParse(string text, out long result)
		{
			if (text != null && long.TryParse(text.Trim(), INTEGER_STYLE, CultureInfo.InvariantCulture, out result))
			{
				return true;
			}

			double value;
			if (TryParse(text, out value) && value >= long.MinValue && value <= long.MaxValue && value == Math.Floor(value))
			{
				result = (long)value;
				return true;
			}

			result = 0;
			return false;
		}

		public static bool TryParse(string text, out float result)
		{
			double value;
			if (TryParse(text, out value))
			{
				result = (float)value;
				return true;
			}

			result = 0f;
			return false;
		}

		public static bool TryParse(string text, out double result)
		{
			if (text == null)
			{
				result = 0;
				return false;
			}

			string trimmed = text.Trim();
			// A trailing f or F is dropped so C# float literals such as 1.5f parse.
			if (trimmed.EndsWith("f") || trimmed.EndsWith("F"))
			{
				trimmed = trimmed.Substring(0, trimmed.Length - 1);
			}

			if (double.TryParse(trimmed, FLOAT_STYLE, CultureInfo.InvariantCulture, out result))
			{
				return true;
			}

			// The comma retry runs only when there is no dot: "1,5" gives 1.5, and "1,000" gives 1
			// because the float style allows no thousands separators.
			if (trimmed.IndexOf(',') >= 0 && trimmed.IndexOf('.') < 0
				&& double.TryParse(trimmed.Replace(',', '.'), FLOAT_STYLE, CultureInfo.InvariantCulture, out result))
			{
				return true;
			}

			result = 0;
			return false;
		}

		public static bool TryParse(string text, out bool result)
		{
			result = false;
			if (text == null)
			{
				return false;
			}

			string trimmed = text.Trim();
			// Accepts true and false in any letter case; otherwise any number counts, with nonzero
			// as true.
			if (bool.TryParse(trimmed, out result))
			{
				return true;
			}

			double value;
			if (TryParse(trimmed, out value))
			{
				result = value != 0;
				return true;
			}

			result = false;
			return false;
		}

		public static float ParseToFloat(this string text)
		{
			float result;
			TryParse(text, out result);
			return result;
		}

		/// <summary>
		/// When the integer parse fails, the float value is truncated toward zero, so "3.7" gives 3
		/// and "-3.7" gives -3; unparsable text gives 0.
		/// </summary>
		public static int ParseToInt(this string text)
		{
			int result;
			if (TryParse(text, out result))
			{
				return result;
			}

			float value;
			if (TryParse(text, out value))
			{
				return (int)value;
			}
			return 0;
		}

		public static float roundXdigits(this float value, int digits)
		{
			// Math.Round accepts 0 to 15 digits, so digits is clamped into that range.
			if (digits < 0)
			{
				digits = 0;
			}
			else if (digits > 15)
			{
				digits = 15;
			}
			return (float)Math.Round((double)value, digits, MidpointRounding.AwayFromZero);
		}

		public static float truncate2digits(float value)
		{
			// Truncates toward zero: 1.239 gives 1.23 and -1.239 gives -1.23.
			return (float)(Math.Truncate((double)value * 100.0) / 100.0);
		}

		/// <summary>
		/// The tolerance is absolute, so at large magnitudes this acts as exact equality.
		/// </summary>
		public static bool equal(this float a, float b)
		{
			return Math.Abs(a - b) < EPSILON;
		}

		public static bool notEqual(this float a, float b)
		{
			return !equal(a, b);
		}

		public static bool zero(this float value)
		{
			return Math.Abs(value) < EPSILON;
		}

		public static bool notZero(this float value)
		{
			return !zero(value);
		}

		public static float clamp(this float value, float min, float max)
		{
			if (value < min)
			{
				return min;
			}
			if (value > max)
			{
				return max;
			}
			return value;
		}

		public static float clamp01(this float value)
		{
			return clamp(value, 0f, 1f);
		}

		public static int randomNormal(int min, int max)
		{
			if (max < min)
			{
				int temp = min;
				min = max;
				max = temp;
			}
			// Random.Range with ints excludes its upper bound, so adding 1 makes max reachable.
			return UnityEngine.Random.Range(min, max + 1);
		}

		public static float randomBinomial()
		{
			// The difference of two uniform values in [0, 1] is triangular on [-1, 1], peaking at
			// 0.
			return UnityEngine.Random.value - UnityEngine.Random.value;
		}

		/// <summary>
		/// Both ends are inclusive. When start exceeds finish the segment wraps, so with 350 and 10
		/// the values 355 and 5 are inside and 180 is not.
		/// </summary>
		public static bool insideCircularSegment(int start, int finish, int value)
		{
			if (start <= finish)
			{
				return value >= start && value <= finish;
			}
			return value >= start || value <= finish;
		}
	}
}
