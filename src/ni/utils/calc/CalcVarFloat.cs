using System;
using ni.utils.str;

namespace ni.utils.calc
{
	public class CalcVarFloat : CalcVarBase
	{
		public CalcVarFloat(Str name, float value, float defaultValue, string range) { }
	}
}
