/*
 * Throws when an argument or local variable is null, counting a destroyed Unity object as null:
 * IllegalArgumentException for arguments, IllegalStateException for locals.
 */
using ni.exceptions;

namespace ni.utils.debug
{
	public static class Guard
	{
		public static void NullArgument(object argument, string name)
		{
			if (isNull(argument))
			{
				throw new IllegalArgumentException("Argument is null: " + name);
			}
		}

		public static void NullLocalVariable(object variable, string name)
		{
			if (isNull(variable))
			{
				throw new IllegalStateException("Local variable is null: " + name);
			}
		}

		private static bool isNull(object value)
		{
			if (value == null)
			{
				return true;
			}

			UnityEngine.Object unityObject = value as UnityEngine.Object;
			// A destroyed UnityEngine.Object is still a live reference, yet Unity's overloaded ==
			// reports it equal to null.
			return !ReferenceEquals(unityObject, null) && unityObject == null;
		}
	}
}
