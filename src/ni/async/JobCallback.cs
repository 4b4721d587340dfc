/*
 * Delegate taking an object value and a JobBlackboard, returning an object.
 */
namespace ni.async
{
	public delegate object JobCallback(object value, JobBlackboard blackboard);
}
