/*
 * Delegate type for a void function taking one object value.
 */
namespace ni.async
{
	public delegate void Callback(object value);
}
