/*
 * Event raised by FeaturesMenuFeature.doActions, carrying the feature whose menu should be shown
 * and the entity it belongs to.
 */
using ni.ee;
using ni.events;

namespace ni.game.logic.features
{
	public class ShowFeaturesMenuEvent : AbstractEvent
	{
		public FeaturesMenuFeature myFeaturesMenuFeature;
		public VersionedEntity myEntity;

		public ShowFeaturesMenuEvent(FeaturesMenuFeature featuresMenuFeature,
			VersionedEntity entity)
		{
			myFeaturesMenuFeature = featuresMenuFeature;
			myEntity = entity;
		}
	}
}
