/*
 * Marks methods whose Unity log calls the log window does not record.
 */
using System;

namespace ni.utils.log
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	public class LogUnityOnlyAttribute : Attribute
	{
	}
}
