/*
 * Event carrying a target entity and a flag telling whether it was added.
 */
using ni.ee;
using ni.events;

namespace ni.game.logic.workqueue
{
	public class CheckMarkEvent : AbstractEvent
	{
		public VersionedEntity targetEntity;
		public bool isAdded;

		public CheckMarkEvent ( VersionedEntity targetEntity, bool isAdded )
		{
			this.isAdded = isAdded;
			this.targetEntity = targetEntity;
		}
	}
}
