/*
 * Provides string helpers, several as extension methods: a check that text has visible characters,
 * splitting camel-case text at its capitals, conversion between hex color strings and Unity Color
 * values, digit grouping, a minutes-and-seconds clock string and sign-aware zero padding.
 * splitByCapitals builds its pieces by calling indexOfCapitalLetter repeatedly. fromHex reads
 * RRGGBB or RRGGBBAA, and toHex writes the same digit order, so the output of one can be fed to
 * the other. Number formatting uses the invariant culture, so the digits do not depend on the
 * machine's locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ni.utils.math;
using UnityEngine;

namespace ni.utils.str
{
	public static class StringUtils
	{
		/// <summary>
		/// Returns true as soon as one non-whitespace character is found, so null, "" and "   " all
		/// give false.
		/// </summary>
		public static bool isValidString(this string text)
		{
			if (text == null)
			{
				return false;
			}

			for (int i = 0; i < text.Length; i++)
			{
				if (!char.IsWhiteSpace(text[i]))
				{
					return true;
				}
			}
			return false;
		}

		public static bool isNullOrEmpty(this Str str)
		{
			return Str.isNullOrEmpty(str);
		}

		public static int indexOfCapitalLetter(this string text, int startIndex = 0)
		{
			if (text == null)
			{
				return -1;
			}

			// A negative start index is treated as 0, and a start past the end returns -1 without
			// looping.
			for (int i = Math.Max(startIndex, 0); i < text.Length; i++)
			{
				if (char.IsUpper(text[i]))
				{
					return i;
				}
			}
			return -1;
		}

		public static string[] splitByCapitals(this string text)
		{
			List<string> parts = new List<string>();
			// Each piece runs from one capital up to the next capital, and characters before the
			// first capital are dropped: "fooBarBaz" gives ["Bar","Baz"] and "ABc" gives
			// ["A","Bc"]. Null or text without capitals gives an empty array.
			int start = indexOfCapitalLetter(text, 0);
			while (start != -1)
			{
				int next = indexOfCapitalLetter(text, start + 1);
				parts.Add(next == -1 ? text.Substring(start) : text.Substring(start, next - start));
				start = next;
			}
			return parts.ToArray();
		}

		public static Color fromHex(string hex)
		{
			if (hex == null)
			{
				return Color.white;
			}

			string text = hex.Trim();
			if (text.StartsWith("#"))
			{
				text = text.Substring(1);
			}
			else if (text.StartsWith("0x") || text.StartsWith("0X"))
			{
				text = text.Substring(2);
			}

			// Shorthand doubles each digit, so "F80" becomes "FF8800" and a 4-digit "F808" becomes
			// "FF880088" with alpha. Null, any other length or a non-hex digit falls back to
			// white.
			if (text.Length == 3 || text.Length == 4)
			{
				StringBuilder expanded = new StringBuilder(text.Length * 2);
				for (int i = 0; i < text.Length; i++)
				{
					expanded.Append(text[i]).Append(text[i]);
				}
				text = expanded.ToString();
			}

			uint value;
			if ((text.Length != 6 && text.Length != 8)
				|| !uint.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
			{
				return Color.white;
			}

			byte a = 255;
			// With 8 digits the low byte is alpha and is shifted off, so the rest reads as RRGGBB.
			// For example, "FF000080" gives a = 128 and r = 255.
			if (text.Length == 8)
			{
				a = (byte)(value & 0xFF);
				value >>= 8;
			}
			byte r = (byte)((value >> 16) & 0xFF);
			byte g = (byte)((value >> 8) & 0xFF);
			byte b = (byte)(value & 0xFF);

			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}

		public static string toHex(Color color)
		{
			int r = toByte(color.r);
			int g = toByte(color.g);
			int b = toByte(color.b);
			int a = toByte(color.a);

			// An opaque color drops the alpha pair and gives 6 digits. Any other alpha gives
			// RRGGBBAA, the layout fromHex reads.
			if (a == 255)
			{
				return r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
			}
			return r.ToString("X2") + g.ToString("X2") + b.ToString("X2") + a.ToString("X2");
		}

		private static int toByte(float component)
		{
			// Scales to 0–255, rounds halves away from zero (0.5 gives 127.5, then 128) and
			// clamps, so values above 1 or below 0 still fit in a byte.
			int value = (int)Math.Round(component * 255f, MidpointRounding.AwayFromZero);
			return value < 0 ? 0 : (value > 255 ? 255 : value);
		}

		public static string formatNumber(int number, string groupingSymbol)
		{
			// Widening to long before Abs keeps int.MinValue from overflowing.
			string digits = Math.Abs((long)number).ToString(CultureInfo.InvariantCulture);
			if (groupingSymbol == null)
			{
				groupingSymbol = string.Empty;
			}

			StringBuilder builder = new StringBuilder();
			if (number < 0)
			{
				builder.Append('-');
			}

			// The first group takes the leftover digits so that the rest come in threes. With ",",
			// 1234567 gives "1" then ",234" and ",567", so "1,234,567". For 123, firstGroup is 3
			// and no separator is added.
			int firstGroup = digits.Length % 3;
			if (firstGroup == 0)
			{
				firstGroup = 3;
			}
			builder.Append(digits, 0, firstGroup);
			for (int i = firstGroup; i < digits.Length; i += 3)
			{
				builder.Append(groupingSymbol);
				builder.Append(digits, i, 3);
			}
			return builder.ToString();
		}

		public static string formatAsInt(object value)
		{
			return TypeConvert.asInt(value).ToString(CultureInfo.InvariantCulture);
		}

		public static string millisecondsToTimeString(this int milliseconds)
		{
			// Integer division drops the leftover milliseconds, and minutes are not wrapped into
			// hours. For example, 125999 gives 125 s, so "02:05", and 3600000 gives "60:00".
			int seconds = milliseconds / 1000;
			return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
		}

		public static string intToStrWithLeadingZeros(int value, int digitsCount)
		{
			// The sign is added after padding, so it is not counted in digitsCount: -5 with 3
			// gives "-005". Wider values are never cut.
			string digits = Math.Abs((long)value).ToString(CultureInfo.InvariantCulture).PadLeft(digitsCount, '0');
			return value < 0 ? "-" + digits : digits;
		}
	}
}
