/*
 * Delegate type for a void function taking one float value.
 */
namespace ni.async
{
	public delegate void VoidDelegateFloatParam(float value);
}
