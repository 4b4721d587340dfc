/*
 * A plain Exception subclass that passes only a message to its base.
 */
using System;

namespace ni.exceptions
{
	public class IllegalStateException : Exception
	{
		public IllegalStateException(string message)
			: base(message)
		{
		}
	}
}
