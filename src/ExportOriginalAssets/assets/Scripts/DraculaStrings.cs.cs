/*
 * Creates the digit grouping symbol `Str` key once, as a static readonly field, so callers share
 * it.
 */
namespace dracula
{
	using ni.utils.str;
	public static class DraculaStrings
	{
		public static readonly Str str_digitGroupingSymbolKey = Str.create("%digit_grouping_symbol%");
	}
}
