/*
 * Wraps a locale name and replaces null with the empty Str, so the getter, hashing and ToString
 * never see null; equality compares the names with the Str == operator.
 */
namespace ni.resources
{
	using ni.utils.str;

	//! Локаль: её ресурсы лежат в Resources/<Locale>/
	public sealed class LocaleRes
	{
		private readonly Str myLocale;

		public LocaleRes(Str locale)
		{
			myLocale = locale ?? Str.Empty;
		}

		public Str Locale
		{
			get
			{
				return myLocale;
			}
		}

		public override bool Equals(object obj)
		{
			LocaleRes other = obj as LocaleRes;
			return other != null && other.myLocale == myLocale;
		}

		public override int GetHashCode()
		{
			return myLocale.GetHashCode();
		}

		public override string ToString()
		{
			return myLocale.String;
		}
	}
}
