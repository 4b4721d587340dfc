/*
 * Delegate type for a void function taking one float, deltaTime.
 */
namespace ni.async
{
	public delegate void FrameListener(float deltaTime);
}
