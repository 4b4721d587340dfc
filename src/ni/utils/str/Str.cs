/*
 * Interned string wrapper: create returns one shared instance per distinct text. Equality, hashing
 * and == therefore reduce to reference checks, while CompareTo still orders by ordinal text. The
 * intern table is static, guarded by a lock, and only grows.
 */
using System;
using System.Collections.Generic;

namespace ni.utils.str
{
	public sealed class Str : IComparable, IComparable<Str>
	{
		private static readonly Dictionary<string, Str> myStrings = new Dictionary<string, Str>(StringComparer.Ordinal);
		private static readonly object myLock = new object();

		public static readonly Str Empty = create(string.Empty);

		private readonly string myString;
		private readonly int myHashCode;
		/// <summary>
		/// The lowercase form is cached on first use, and it is interned too.
		/// </summary>
		private Str myLower;

		private Str(string text)
		{
			myString = text;
			myHashCode = StringComparer.Ordinal.GetHashCode(text);
		}

		public static Str create(string text)
		{
			if (text == null)
			{
				return null;
			}

			lock (myLock)
			{
				Str str;
				if (!myStrings.TryGetValue(text, out str))
				{
					str = new Str(text);
					myStrings.Add(text, str);
				}
				return str;
			}
		}

		/// <summary>
		/// Looks up without adding, and returns null for text never passed to create.
		/// </summary>
		public static Str get(string text)
		{
			if (text == null)
			{
				return null;
			}

			lock (myLock)
			{
				Str str;
				myStrings.TryGetValue(text, out str);
				return str;
			}
		}

		public static bool isNullOrEmpty(Str str)
		{
			return ReferenceEquals(str, null) || str.myString.Length == 0;
		}

		public string String
		{
			get { return myString; }
		}

		public bool isValidLocalizationKey()
		{
			// True for text such as %title%; a lone % fails the length check.
			return myString.Length > 1 && myString[0] == '%' && myString[myString.Length - 1] == '%';
		}

		public Str[] split(params char[] separators)
		{
			string[] parts = myString.Split(separators);
			Str[] result = new Str[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				result[i] = create(parts[i]);
			}
			return result;
		}

		public Str replace(string oldValue, string newValue)
		{
			// A null or empty oldValue returns this unchanged, since string.Replace rejects an
			// empty search value.
			if (string.IsNullOrEmpty(oldValue))
			{
				return this;
			}
			return create(myString.Replace(oldValue, newValue ?? string.Empty));
		}

		public Str toLower()
		{
			if (ReferenceEquals(myLower, null))
			{
				myLower = create(myString.ToLowerInvariant());
			}
			return myLower;
		}

		public static bool operator ==(Str a, Str b)
		{
			// Reference equality is enough because the private constructor is reached only through
			// create, which never makes two instances for the same text.
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Str a, Str b)
		{
			return !ReferenceEquals(a, b);
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return myHashCode;
		}

		public override string ToString()
		{
			return myString;
		}

		public int CompareTo(Str other)
		{
			if (ReferenceEquals(other, null))
			{
				return 1;
			}
			return string.CompareOrdinal(myString, other.myString);
		}

		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			Str other = obj as Str;
			if (!ReferenceEquals(other, null))
			{
				return CompareTo(other);
			}
			// Other objects are compared by their text, ordinally.
			return string.CompareOrdinal(myString, obj.ToString());
		}
	}
}
