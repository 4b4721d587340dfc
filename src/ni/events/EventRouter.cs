/*
 * Routes events to callbacks registered for an exact event type. Firing an event visits its own
 * type and then each base type up to object, so a listener on a base event also receives derived
 * events, with the most-derived listeners called first. Every listener runs even if another one
 * throws; the first exception is rethrown after the walk. A listener removed while its list is
 * being dispatched is only marked, and it is swept out when the outermost dispatch of that list
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace ni.events
{
	public class EventRouter
	{
		private abstract class ListenerHolder : IListenerHolder
		{
			public EventRouter myRouter;
			public Type myEventType;
			/// <summary>
			/// Registration order number, compared with the counter read when a fire starts.
			/// Example: a fire begins at counter 5; a listener registered inside a callback gets 6
			/// and misses that event unless myListenExistingEvents is set.
			/// </summary>
			public long myStamp;
			public bool myListenExistingEvents;

			public void unlisten()
			{
				if (myRouter != null)
				{
					myRouter.unregisterListener(this);
				}
			}

			public abstract void invoke(AbstractEvent evt);
		}

		private class ListenerHolder<TEvent> : ListenerHolder where TEvent : AbstractEvent
		{
			public EventCallback<TEvent> myCallback;

			public override void invoke(AbstractEvent evt)
			{
				myCallback((TEvent)evt);
			}
		}

		private class ListenersList
		{
			public List<ListenerHolder> myHolders = new List<ListenerHolder>();
			public int myDispatchDepth;
			public bool myHasRemoved;
		}

		private Dictionary<Type, ListenersList> myListeners = new Dictionary<Type, ListenersList>();
		private long myStampCounter;

		public IListenerHolder registerListener<TEvent>(EventCallback<TEvent> callback, bool listenExistingEvents = false) where TEvent : AbstractEvent
		{
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}

			Type eventType = typeof(TEvent);
			ListenersList list;
			if (!myListeners.TryGetValue(eventType, out list))
			{
				list = new ListenersList();
				myListeners.Add(eventType, list);
			}

			ListenerHolder<TEvent> holder = new ListenerHolder<TEvent>();
			holder.myRouter = this;
			holder.myEventType = eventType;
			holder.myStamp = ++myStampCounter;
			holder.myListenExistingEvents = listenExistingEvents;
			holder.myCallback = callback;

			list.myHolders.Add(holder);
			return holder;
		}

		public void unregisterListener(IListenerHolder listenerHolder)
		{
			ListenerHolder holder = listenerHolder as ListenerHolder;
			// A holder of another router, or one already unregistered (its myRouter cleared), is
			// ignored, so calling unlisten twice does nothing.
			if (holder == null || holder.myRouter != this)
			{
				return;
			}

			holder.myRouter = null;

			ListenersList list;
			if (!myListeners.TryGetValue(holder.myEventType, out list))
			{
				return;
			}

			// Removing during a dispatch would shift indexes under the loop, so the holder is only
			// flagged. Its null router already makes the loop skip it.
			if (list.myDispatchDepth > 0)
			{
				list.myHasRemoved = true;
			}
			else
			{
				list.myHolders.Remove(holder);
			}
		}

		public void fireEvent<TEvent>(TEvent evt) where TEvent : AbstractEvent
		{
			if (evt == null)
			{
				throw new ArgumentNullException("evt");
			}

			long stamp = myStampCounter;
			Exception error = null;

			for (Type eventType = evt.GetType(); eventType != null && eventType != typeof(object); eventType = eventType.BaseType)
			{
				ListenersList list;
				if (myListeners.TryGetValue(eventType, out list))
				{
					dispatch(list, evt, stamp, ref error);
				}
			}

			if (error != null)
			{
				// The exception is rethrown with its original stack trace.
				ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		private void dispatch(ListenersList list, AbstractEvent evt, long stamp, ref Exception error)
		{
			List<ListenerHolder> holders = list.myHolders;
			list.myDispatchDepth++;
			try
			{
				// Count is re-read on each pass, so holders added by a callback are reached; the
				// stamp check below decides whether they run.
				for (int i = 0; i < holders.Count; ++i)
				{
					ListenerHolder holder = holders[i];
					if (holder.myRouter != this)
					{
						continue;
					}

					if (holder.myStamp > stamp && !holder.myListenExistingEvents)
					{
						continue;
					}

					try
					{
						holder.invoke(evt);
					}
					catch (Exception e)
					{
						if (error == null)
						{
							error = e;
						}
					}
				}
			}
			finally
			{
				list.myDispatchDepth--;
				if (list.myDispatchDepth == 0 && list.myHasRemoved)
				{
					list.myHasRemoved = false;
					holders.RemoveAll(isRemoved);
				}
			}
		}

		private bool isRemoved(ListenerHolder holder)
		{
			return holder.myRouter != this;
		}
	}
}
