/*
 * A handle from EventRouter.registerListener; calling unlisten removes that listener.
 */
namespace ni.events
{
	public interface IListenerHolder
	{
		void unlisten();
	}
}
