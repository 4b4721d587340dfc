/*
 * Delegate type for a parameterless void function, the same shape as VoidDelegate.
 */
namespace ni.async
{
	public delegate void JobDelegate();
}
