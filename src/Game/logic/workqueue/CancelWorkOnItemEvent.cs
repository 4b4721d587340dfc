/*
 * Event asking to cancel work on an entity for a given queue action. The constructor does not set
 * myWorker. Ordering works as in AddEntityToQueueEvent: the same entity compares equal, otherwise
 * events are ordered by index from this class's own counter.
 */
using System;

using ni.ee;
using ni.events;

using ni.game.logic.actions;
using ni.game.logic.features;

namespace ni.game.logic.workqueue
{
	public class CancelWorkOnItemEvent : AbstractEvent, IComparable
	{
		public QueueForWorkAction myQueueForWorkAction;

		public Entity myWorker;
		public Entity myEntity;

        public int __system_index;
        static int __system_indexer = 0;

        public CancelWorkOnItemEvent ( QueueForWorkAction queueForWorkAction, Entity entity )
		{
            __system_index = __system_indexer++;
            myQueueForWorkAction = queueForWorkAction;
			myEntity = entity;
		}

        public int CompareTo ( object obj )
        {
            CancelWorkOnItemEvent action = (CancelWorkOnItemEvent)obj;
            if ( myEntity == action.myEntity )
            {
                return 0;
            }
            return __system_index - action.__system_index;
        }
    }
}
