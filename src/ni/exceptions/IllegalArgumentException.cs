/*
 * A plain Exception subclass that passes only a message to its base.
 */
using System;

namespace ni.exceptions
{
	public class IllegalArgumentException : Exception
	{
		public IllegalArgumentException(string message)
			: base(message)
		{
		}
	}
}
