/*
 * Declares the signature of the listener callbacks that EventRouter invokes.
 */
namespace ni.events
{
	public delegate void EventCallback<TEvent>(TEvent evt) where TEvent : AbstractEvent;
}
