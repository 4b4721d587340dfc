/*
 * Event that carries a single entity, passed in at construction.
 */
using ni.ee;
using ni.events;

namespace ni.game.logic.features
{
	public class EntityClickEvent : AbstractEvent
	{
		public VersionedEntity myEntity;

		public EntityClickEvent(VersionedEntity entity)
		{
			this.myEntity = entity;
		}
	}
}
