/*
 * Marks methods and constructors that source lookup skips when naming who logged.
 */
using System;

namespace ni.utils.log
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, Inherited = false)]
	public class StackTraceIgnoreAttribute : Attribute
	{
	}
}
