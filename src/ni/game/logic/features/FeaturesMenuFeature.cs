/*
 * Holds a list of nested features read from "featuresInMenu". When its actions run, it asks for a
 * menu of them by raising ShowFeaturesMenuEvent for the entity.
 */
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.serialization;
using ni.utils.str;
using ni.async;
using ni.game.logic.features;

namespace ni.game.logic.features
{
	public class FeaturesMenuFeature : FeatureBase
	{
		AutoArray<FeatureBase> myFeaturesInMenu = new AutoArray<FeatureBase>();

		public FeaturesMenuFeature() {}

		public AutoArray<FeatureBase> getFeaturesInMenu()
		{
			return myFeaturesInMenu;
		}

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			JsonSerializer.Array arr = json.getArray("featuresInMenu");
			if (arr != null)
			{
				for (int i = 0; i < arr.size(); i++)
				{
					JsonSerializer featureJson = arr.getItem(i);
					myFeaturesInMenu.add(FeatureFabric.loadFromJson(featureJson));
				}
			}
		}

		public override void bind(VersionedEntity entity)
		{
			base.bind(entity);
		}

		public override void unbind(VersionedEntity entity)
		{
			base.unbind(entity);
		}

		public override void doActions(VersionedEntity entity, VoidDelegate completed)
		{
			BlackboardComponent bbc =
				entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
			
			// The menu is raised only when nothing is stored under the accepted-for-work key and
			// the click-disabled key is absent. The click-disabled key blocks the menu by its
			// presence alone, whatever value it holds.
			if (bbc.myBlackboard[SystemStrings.str_acceptedForWork] == null && !bbc.myBlackboard.Contains(SystemStrings.str_clickActionsDisabled))
			{
				Core.eventRouter.fireEvent(new ShowFeaturesMenuEvent(this, entity));
			}
		}
	}
}
