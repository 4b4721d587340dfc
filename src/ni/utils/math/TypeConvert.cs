/*
 * Converts boxed values to numbers. Known numeric types are unboxed directly, strings and Str are
 * parsed leniently with NIMathUtils, and enums use their underlying value. Anything else tries
 * IConvertible and finally its ToString text; failures and null give 0.
 */
using System;
using System.Globalization;
using ni.utils.str;

namespace ni.utils.math
{
	public static class TypeConvert
	{
		public static float asFloat(object value)
		{
			return (float)asDouble(value);
		}

		public static int asInt(object value)
		{
			if (value is int)
			{
				return (int)value;
			}
			if (value is long)
			{
				return (int)(long)value;
			}
			// Other types go through asDouble and are cast, which truncates toward zero.
			return (int)asDouble(value);
		}

		public static int asInt(this IComparable value)
		{
			return asInt((object)value);
		}

		public static float asFloat(this IComparable value)
		{
			return asFloat((object)value);
		}

		public static double asDouble(object value)
		{
			if (value == null)
			{
				return 0;
			}
			if (value is float)
			{
				return (float)value;
			}
			if (value is int)
			{
				return (int)value;
			}
			if (value is long)
			{
				return (long)value;
			}
			if (value is double)
			{
				return (double)value;
			}
			if (value is bool)
			{
				return (bool)value ? 1 : 0;
			}

			string text = value as string;
			if (text == null)
			{
				Str str = value as Str;
				if (!ReferenceEquals(str, null))
				{
					text = str.String;
				}
			}
			if (text != null)
			{
				double result;
				NIMathUtils.TryParse(text, out result);
				return result;
			}

			// Enums convert to their underlying integer value; for example, the second member of
			// an enum with default values gives 1.
			if (value is Enum)
			{
				return Convert.ToInt64(value, CultureInfo.InvariantCulture);
			}

			IConvertible convertible = value as IConvertible;
			if (convertible != null)
			{
				try
				{
					return convertible.ToDouble(CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
				}
				catch (InvalidCastException)
				{
				}
				catch (OverflowException)
				{
				}
			}

			// Conversion failures fall through to parsing the object's text.
			double parsed;
			NIMathUtils.TryParse(value.ToString(), out parsed);
			return parsed;
		}
	}
}
