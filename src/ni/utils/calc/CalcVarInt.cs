using System;
using ni.utils.str;

namespace ni.utils.calc
{
	public class CalcVarInt : CalcVarBase
	{
		public CalcVarInt(Str name, int value, int defaultValue, string range) { }
	}
}
