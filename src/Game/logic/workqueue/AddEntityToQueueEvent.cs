/*
 * Event asking for an entity to be queued for work, carrying the queue feature, the action and a
 * list of workers. CompareTo treats two events for the same entity as equal. Otherwise it orders
 * them by creation index, so earlier events sort first.
 */
using System;
using System.Collections.Generic;

using ni.ee;
using ni.events;

using ni.game.logic.actions;
using ni.game.logic.features;

namespace ni.game.logic.workqueue
{
	public class AddEntityToQueueEvent : AbstractEvent, IComparable
	{
		public List<VersionedEntity> myWorkers = new List<VersionedEntity>();

		public QueueForWorkAction myQueueForWorkAction;

		public VersionedEntity myEntity;
		public QueueForWorkFeature myQueueForWorkFeature;

		public AddEntityToQueueEvent ( QueueForWorkFeature feature, QueueForWorkAction queueForWorkAction, VersionedEntity entity )
		{
            __system_index = __system_indexer++;
            myQueueForWorkAction = queueForWorkAction;
			myQueueForWorkFeature = feature;
			myEntity = entity;
		}

        public int CompareTo ( object obj )
        {
            AddEntityToQueueEvent action = (AddEntityToQueueEvent)obj;
            if ( myEntity == action.myEntity )
            {
                return 0;
            }
            // Example: an event with index 3 compared to one with index 7 gives -4, so it sorts
            // first.
            return __system_index - action.__system_index;
        }

        public int __system_index;
        static int __system_indexer = 0;
    }
}
